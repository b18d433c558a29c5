/*
 * Checks the hub scene against a fresh data folder. A first start saves guest defaults, shows the
 * main menu and fetches the clubs and banners. Values edited in one session come back in the next,
 * and the banner carousel steps through the downloaded images. BannersLoaded is the wait condition
 * for the network fetches and is polled by RunUntil at wall-clock pace. Run and EngineLoop.Step
 * advance engine time only.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class HubTests : Engine
    {
        static bool BannersLoaded()
        {
            GlobalGameManager manager = GlobalGameManager.instance;
            // The banners count as loaded only when the expected count is known and positive,
            // every image has arrived and the club list is set; an all_banner of zero keeps the
            // wait going.
            return manager.all_banner > 0 && manager.banner_imageList.Count == manager.all_banner && GlobalGameManager.club_list != null;
        }

        [Fact]
        public void StartWritesGuestDefaultsShowsMainMenuAndFetchesClubsAndBanners()
        {
            Start("hub");
            RunUntil(BannersLoaded);

            Assert.True(PlayerPrefs.HasKey("Settings"));
            Assert.Equal("Guest", GlobalGameManager.instance.GetPlayerPersonalDetails().userName);
            Assert.NotNull(GameObject.Find("MainMenu(Clone)/Layer1/MAIN_MENU"));
            Assert.Equal(3, GlobalGameManager.club_list.Count);
            Assert.Equal(3, GlobalGameManager.instance.banner_imageList.Count);
        }

        [Fact]
        public void LaterRunRestoresSavedDetailsAndSettings()
        {
            GamesHost.Session first = Start("hub");
            Run(0.1f);
            PlayerPersonalDetails details = GlobalGameManager.instance.GetPlayerPersonalDetails();
            details.userName = "Asha";
            SettingsData settings = GlobalGameManager.instance.GetSettingsData();
            settings.settings[(int)SettingsType.NotificationSettings] = false;
            GlobalGameManager.instance.GetPlayerProgressData().winMatches[(int)GameType.POOL] = 2;
            // The edits are expected to survive Quit. Reset clears the objects but keeps the same
            // data folder, so the second Start loads the saved details, settings and win count.
            first.Quit();
            EngineLoop.Reset();

            Start("hub");
            Run(0.1f);
            Assert.Equal("Asha", GlobalGameManager.instance.GetPlayerPersonalDetails().userName);
            Assert.False(GlobalGameManager.instance.GetSettingsData().settings[(int)SettingsType.NotificationSettings]);
            Assert.Equal(2, GlobalGameManager.instance.GetPlayerProgressData().winMatches[(int)GameType.POOL]);
            Assert.Equal("Asha", GameObject.Find("MainMenu(Clone)").GetComponent<MainMenuController>().userNameText.text);
        }

        [Fact]
        public void BannerCarouselCyclesThroughTheDownloadedBanners()
        {
            Start("hub");
            RunUntil(BannersLoaded);
            Image banner = GameObject.Find("MainMenu(Clone)/Layer1/MAIN_MENU/Banner").GetComponent<autoscroll_banner_ad>().images;
            var shown = new System.Collections.Generic.List<Sprite>();
            // The loop runs at most 300 steps of 0.05 s, which is 15 engine seconds. It records
            // each sprite that differs from the last one recorded and stops once four have been
            // seen.
            for (int step = 0; step < 300 && shown.Count < 4; step++)
            {
                EngineLoop.Step(0.05f);
                if (banner.sprite != null && (shown.Count == 0 || shown[shown.Count - 1] != banner.sprite)) shown.Add(banner.sprite);
            }

            var banners = GlobalGameManager.instance.banner_imageList;
            // The carousel is expected to show the second banner first, then the third, then wrap
            // to the first and come back to the second.
            Assert.Equal(new[] { banners[1], banners[2], banners[0], banners[1] }, shown);
        }
    }
}
