/*
 * Builds a scene holding only a DateManager and checks that its day dropdown is rebuilt from the
 * chosen month and year.
 */
using GamesHost;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    public class DateOfBirthTests : Engine
    {
        [Fact]
        public void DayListFollowsTheChosenMonthAndLeapYear()
        {
            var scene = new SceneBuilder();
            GameObject picker = scene.Root("DobPicker", typeof(DateManager));
            scene.Finish();
            Run(0.1f);
            DateManager dates = picker.GetComponent<DateManager>();

            dates.monthField.value = 1;
            // Picks the first year option divisible by four; FindIndex gives -1 if there is none.
            dates.yearField.value = dates.yearField.options.FindIndex(o => int.Parse(o.text) % 4 == 0);
            dates.OnValueChange();
            // Month index 1 with that year gives 29 days; index 3 gives 30.
            Assert.Equal(29, dates.dateField.options.Count);

            dates.monthField.value = 3;
            dates.OnValueChange();
            Assert.Equal(30, dates.dateField.options.Count);
        }
    }
}
