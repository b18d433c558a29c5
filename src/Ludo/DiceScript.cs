/*
 * Drives one player's dice button. Init ties it to its owning PlayerScript and a callback, loads
 * the white face sprites and colour-specific roll frames from Resources, and hooks the button to
 * OnClickOnDice. A roll turns off further rolling, plays the frames in a coroutine, shows the
 * final face and then hands the number to the callback. In networked modes the local player's roll
 * is sent to the server as the animation starts. ShowBoosterDiceRollAnimation plays the same
 * frames for booster rolls, with no callback, no server message and no running flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
public class DiceScript : MonoBehaviour
{
    public Sprite[] diceAnimationSprites;
    public Sprite[] diceNumberSprites;

    private Image dice;
    private Action<DiceNumber> onDiceAnimationEnd;

    [SerializeField] private bool isDiceRollAvailable;
    [SerializeField] private bool isDiceAnimationRunning;

    private PlayerScript playerScript;

    // Field For Dice Glow Points
    [SerializeField] GameObject DiceGlowEffect = null;

    /// <summary>
    /// Must run before the roll methods, which rely on the Image, the sprite arrays, the parent
    /// player and the callback set here.
    /// </summary>
    public void Init(PlayerScript playerParentScript,Action<DiceNumber> diceAnimationFinishMethodCallBack,string colorName)
    {
        playerScript = playerParentScript;
        onDiceAnimationEnd = diceAnimationFinishMethodCallBack;
        dice = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(() => OnClickOnDice(false));
        diceNumberSprites = Resources.LoadAll<Sprite>("Dices/WhiteDice");
        diceAnimationSprites = Resources.LoadAll<Sprite>("Dices/" + colorName +"DiceAnimation");
       
        if(diceNumberSprites.Length!=0)
        dice.sprite = diceNumberSprites[0];

    }

    /// <summary>
    /// True only when the image is visible and the roll flag is set; ToggleDice sets both together.
    /// </summary>
    public bool IsDiceRollAvailable()
    {
        if (dice.enabled && isDiceRollAvailable)
            return true;

        return false;
    }

    public void ToggleDice(bool isShowDice, bool canRollDice)
    {
        if(isShowDice)
            DiceGlowEffect.SetActive(true);
        else
            DiceGlowEffect.SetActive(false);
        
        dice.enabled = isShowDice;
        isDiceRollAvailable = canRollDice;
    }

    /// <summary>
    /// There are three paths. A tap (isRollThroughScript false) rolls only for the local player
    /// while rolling is allowed. A script roll skips that check. Both take the number from
    /// PlayerScript.GetDiceNumber. An opponent roll uses diceNumberToGenerate as given.
    /// </summary>
    public void OnClickOnDice(bool isRollThroughScript,bool isRollForOpponent = false,DiceNumber diceNumberToGenerate = DiceNumber.ONE)
    {

        DiceNumber diceNumber = diceNumberToGenerate;
        if (!isRollForOpponent)
        {
            if ((GetPlayerParentScript().IsMe() && isDiceRollAvailable) || isRollThroughScript)
            {
                if (!isRollForOpponent)
                {
                    diceNumber = GetPlayerParentScript().GetDiceNumber();
                }
            }
            else
                return;
        }
        isDiceRollAvailable = false;
        // A roll made while an animation is running starts no new animation and fires no callback,
        // but rolling is still turned off.
        if (!isDiceAnimationRunning)
        {
            SoundManager.instance.PlaySound(Sounds.Dice);
            StartCoroutine(WaitAndShowDiceAnimation(diceNumber));
        }
     
        ToggleDice(true,false);
    }

    IEnumerator WaitAndShowDiceAnimation(DiceNumber diceNumber)
    {
        isDiceAnimationRunning = true;
        // Runs only outside COMPUTER and LOCAL_PLAYER modes and only for the local player, so the
        // roll is sent before the frames play.
        if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.COMPUTER && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL_PLAYER)
        {
            if(GetPlayerParentScript().IsMe())
                SocketController.instance.SendDiceRequest(diceNumber);
        }
        for (int i = 0; i < diceAnimationSprites.Length; i++)
        {
            // While the image is hidden, frames are skipped without waiting, so the loop finishes
            // at once.
            if (dice.isActiveAndEnabled)
            {
                dice.sprite = diceAnimationSprites[i];
                yield return new WaitForSeconds(GameConstant.DICE_ANIMATION_DELAY);
            }
        }

        // Faces are indexed by the enum value, so the white dice sheet needs one sprite per
        // DiceNumber, in enum order.
        dice.sprite = diceNumberSprites[(int) diceNumber];
        if (onDiceAnimationEnd != null)
        {
            onDiceAnimationEnd(diceNumber);
        }
        // This flag is cleared after the callback, so a roll started from inside the callback is
        // ignored by the running check.
        isDiceAnimationRunning = false;

        yield return new WaitForEndOfFrame();
    }

    private PlayerScript GetPlayerParentScript()
    {
        return playerScript;
    }

    public Sprite GetDiceSprite(int index)
    {
        if (index >= 0 && index < diceNumberSprites.Length)
        {
            return diceNumberSprites[index];
        }

        return null;
    }

    /// <summary>
    /// Fetches the Image itself if Init has not, but still needs the sprite arrays that Init loads.
    /// </summary>
    public void ShowBoosterDiceRollAnimation(DiceNumber diceNumber)
    {
        if (dice == null)
        {
            dice = GetComponent<Image>();
        }
        StartCoroutine(WaitAndShowBoosterDiceRollAnimation(diceNumber));
    }

    IEnumerator WaitAndShowBoosterDiceRollAnimation(DiceNumber diceNumber)
    {
        SoundManager.instance.PlaySound(Sounds.Dice);
        for (int i = 0; i < diceAnimationSprites.Length; i++)
        {
            if (dice.isActiveAndEnabled)
            {
                dice.sprite = diceAnimationSprites[i];
                yield return new WaitForSeconds(GameConstant.DICE_ANIMATION_DELAY);
            }
        }

        dice.sprite = diceNumberSprites[(int)diceNumber];
    }

}
}
