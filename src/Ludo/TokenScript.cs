/*
 * Runs one board piece of a Ludo-style game. It keeps the piece's step index along its owner's
 * waypoint path, decides whether the piece may move for a dice roll, walks it forward one waypoint
 * at a time, and walks it back to its start spot when it is captured. Init must run first, because
 * it caches the sprites, the owning PlayerScript and the start position. A move starts from a
 * click or a script call: StartMoving launches the forward coroutine, and OnStopMoving then checks
 * for a finish, a capture on the shared board index or a safe square, and reports to the owner
 * through OnTurnCompleted. The isMovingToken and isMovingTokenToHome flags block overlapping
 * moves, and they let ValidatePos and SetPos stand aside while an animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


namespace Ludo
{
    public class TokenScript : MonoBehaviour
    {
        /// <summary>
        /// Step index at which the token counts as finished. For a roll other than six,
        /// CheckMovableToken rejects any move that would pass it: currentPos 53 with a DiceNumber
        /// value of 4 gives 53 + 1 + 4 = 58, which is more than 57, so the token is not movable.
        /// </summary>
        public const int END_POS = 57;

        /// <summary>
        /// tokenSprite is the child named "Token". activeTokenEffectSprite is its
        /// "ActiveTokenEffect" child, which is shown only while the token can be moved.
        /// </summary>
        SpriteRenderer tokenSprite, activeTokenEffectSprite;
        Animator tokenActiveJumpEffectAnimator;

        /// <summary>
        /// Local position and scale of the Token child as captured in Init. The win and safe
        /// animations restore them when they finish.
        /// </summary>
        Vector3 animatorInitialPos, animatorInitialScale;

        /// <summary>
        /// Set only through ToggleMovableToken. OnClickOnToken reads it through IsActive to decide
        /// whether a click is accepted.
        /// </summary>
        bool canMoveThisToken = false;
        /// <summary>
        /// A value of 0 means the token is on its start spot. 1 to 51 lie on the shared track that
        /// GetGlobalPos maps to board indices. Above 51 is the home lane, and END_POS or more means
        /// finished. The waypoint the token stands on is wayPoints[currentPos - 1].
        /// </summary>
        [SerializeField] int currentPos;
        /// <summary>
        /// World position recorded in Init. It serves as the start spot for returning home and for
        /// the "still at start" test in CheckMovableToken.
        /// </summary>
        Vector3 initialPos;

        // CachedRefrences
        PlayerScript parentPlayerScript;
        /// <summary>
        /// Identifier sent with the online move event in OnClickOnToken.
        /// </summary>
        int tokenId;

        /// <summary>
        /// Whether the token follows the quick-mode path. It is refreshed from the owner after each
        /// quick-mode step.
        /// </summary>
        private bool _isTokenOnQuickModePath;

        public bool IsTokenQuickModePath() {
            return _isTokenOnQuickModePath;
        }

        public void SetTokenOnQuickModePath(bool isTrue) {
            _isTokenOnQuickModePath = isTrue;
        }

        #region Setup
        /// <summary>
        /// Caches references and the start position, then sets the default sorting layer and hides
        /// the movable highlight. The Token and ActiveTokenEffect children must exist before this
        /// is called.
        /// </summary>
        public void Init(PlayerScript tokenGroupScript, Sprite sprite, int tokenIdToAssign, BoardColors tokenColor)
        {
            // cache refrences
            tokenId = tokenIdToAssign;
            parentPlayerScript = tokenGroupScript;

            tokenSprite = transform.Find("Token").gameObject.GetComponent<SpriteRenderer>();
            tokenActiveJumpEffectAnimator = tokenSprite.GetComponent<Animator>();

            animatorInitialPos = tokenSprite.transform.localPosition;
            animatorInitialScale = tokenSprite.transform.localScale;


            activeTokenEffectSprite = tokenSprite.gameObject.transform.Find("ActiveTokenEffect").GetComponent<SpriteRenderer>();
            tokenSprite.sprite = sprite;

            initialPos = transform.position;

            SetLayer(GameConstant.TOKEN_DEFAULT_LAYER_INDEX);
            ToggleMovableToken(false);
        }
        #endregion

        #region Taking Turn
        /// <summary>
        /// Decides movability and also shows or hides the highlight as a side effect. A six allows
        /// any currentPos up to 51, including the start spot at 0. In quick mode a token on the
        /// quick path may also move from 52. Any other roll needs the token off its start spot and
        /// must not overshoot END_POS.
        /// </summary>
        public bool CheckMovableToken(DiceNumber diceNumber)
        {
            if (diceNumber == DiceNumber.SIX)
            {
                if (parentPlayerScript.isQuickMode() && _isTokenOnQuickModePath && currentPos <= 52)
                {
                    ToggleMovableToken(true);
                    return true;
                }

                if (currentPos <= 51) {
                    ToggleMovableToken(true);
                    return true;
                }
            }
            else if (transform.position != initialPos && (currentPos + 1 + (int) diceNumber) <= END_POS)
            {
                ToggleMovableToken(true);
                return true;
            }
            ToggleMovableToken(false);
            return false;
        }

        public void ToggleMovableToken(bool isShow)
        {
            canMoveThisToken = isShow;
            activeTokenEffectSprite.gameObject.SetActive(isShow);
            if (isShow)
            {
                ResetScale();
            }
        }

        public bool IsActive(){
            return canMoveThisToken;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the test reads (IsActive &amp;&amp; IsMe) ||
        /// isMoveThroughScript. A script-driven move skips both the highlight check and the
        /// ownership check.
        /// </summary>
        public void OnClickOnToken(bool isMoveThroughScript = false)
        {
            if (IsActive() && GetParentScript().IsMe() || isMoveThroughScript)
            {
                StartMoving();
                // Clears the highlight on all of the owner's tokens once this one starts, so a
                // second token cannot be picked in the same turn.
                parentPlayerScript.ToggleMovableToken(false);
                // The move is broadcast only in the online modes and only by the local player's
                // own client. This avoids echoing moves that arrived from other players.
                if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL_PLAYER && parentPlayerScript.IsMe())
                {
                    SocketController.instance.SendTokenMoveEvent("active", tokenId);
                }
            }
        }

        /// <summary>
        /// Ignores the call if a forward walk is already running. For the local player, it passes
        /// the chosen token to the AI for learning before moving. The step count is the dice enum
        /// value plus one.
        /// </summary>
        void StartMoving()
        {
            if (isMovingToken)
            {
                return;
            }

            if(GetParentScript().IsMe()){
                MovableTokensData tokensData = AIManager.instance.GetTokenStats(GetParentScript(),GetParentScript().GetDiceResult());
                if(tokensData!=null){
                    AIManager.instance.LearnPlayerAction(tokensData,this);
                }
            }
            StartCoroutine(WaitAndMoveTokenForwardSide((int)GetParentScript().GetDiceResult() + 1));
        }
        #endregion

        #region Moving And Killing

        /// <summary>
        /// A token on its start spot (currentPos 0) takes exactly one step, onto waypoint 0,
        /// whatever the roll. The quick-mode waypoint array is used only when the token is at 52
        /// and on the quick path; otherwise the owner's regular path is used. If StopGame clears
        /// isMovingToken during the walk, the remaining steps and OnStopMoving are skipped.
        /// </summary>
        IEnumerator WaitAndMoveTokenForwardSide(int stepsToMove)
        {
            if(currentPos == 0){
                stepsToMove = 1;
            }
            bool isQuick = GetParentScript().isQuickMode();
            isMovingToken = true;

            WayPoint[] wayPoints;
            if (isQuick)
            {
                if (currentPos == 52 && _isTokenOnQuickModePath)
                {
                    wayPoints = GetParentScript().GetQickModeWayPoints();
                }
                else
                {
                    wayPoints = GetParentScript().GetWayPoint();
                }
            }
            else
            {
                wayPoints = GetParentScript().GetWayPoint();
            }

            for (int i = 0; i < stepsToMove; i++)
            {
                // Waits one frame per step before the isMovingToken check. This gives StopGame a
                // chance to cut the walk short between steps.
                yield return new WaitForEndOfFrame();

                transform.localScale = Vector3.one * 0.9f;
                if (isMovingToken)
                {
                    if (isQuick)
                    {
                        // On the quick path, reaching the end of the array wraps currentPos to 0,
                        // so the next step starts again at the first quick waypoint.
                        if (currentPos == wayPoints.Length && _isTokenOnQuickModePath) {
                            currentPos = 0;
                        }
                        // Out-of-range indices are passed over without moving, so currentPos never
                        // goes past wayPoints.Length.
                        if (currentPos >= 0 && currentPos < wayPoints.Length)
                        {
                            Vector3 positionToMove = wayPoints[currentPos].pos;
                            SoundManager.instance.PlaySound(Sounds.TokenMove);
                            
                            transform.DOMove(positionToMove, 0.14f);
                            transform.localScale = Vector3.one * 0.9f;
                            yield return new WaitForSeconds(0.14f);
                            currentPos++;
                        }
                        _isTokenOnQuickModePath = GetParentScript().IsStillOnQuickModePath();
                    }
                    else
                    {
                        // Each step tweens to wayPoints[currentPos] over 0.14 s, waits that long,
                        // then advances the index. Example: from 3 with 4 steps, the token visits
                        // waypoints 3, 4, 5 and 6 and ends with currentPos 7.
                        if (currentPos >= 0 && currentPos < wayPoints.Length)
                        {
                            Vector3 positionToMove = wayPoints[currentPos].pos;
                            SoundManager.instance.PlaySound(Sounds.TokenMove);
                            
                            transform.DOMove(positionToMove, 0.14f);
                            transform.localScale = Vector3.one * 0.9f;
                            yield return new WaitForSeconds(0.14f);
                            currentPos++;

                        }
                    }
                }
            }


            if (isMovingToken)
            {
                // Uses the sorting layer of the waypoint just reached. This relies on currentPos
                // being at least 1 here.
                SetLayer(wayPoints[currentPos - 1].layer);

                yield return new WaitForSeconds(0.1f);
                OnStopMoving();
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            isMovingToken = false;

        }

        /// <summary>
        /// Walks backward through the regular path, one waypoint every 0.03 s, while keeping
        /// currentPos equal to the index being visited. From 5 it visits 4, 3, 2, 1 and 0, then
        /// tweens to initialPos and sets currentPos to 0. Clearing isMovingTokenToHome part-way
        /// skips the remaining waypoints and the final snap home.
        /// </summary>
        IEnumerator WaitAndMoveTokenAtHome()
        {
            isMovingTokenToHome = true;
            SoundManager.instance.PlaySound(Sounds.TokenKill);
            WayPoint[] wayPoints = GetParentScript().GetWayPoint();

            for (int i = currentPos - 1; i >= 0; i--)
            {

                if (isMovingTokenToHome)
                {
                    currentPos = i;
                    Vector3 positionToMove = wayPoints[i].pos;
                    
                    transform.DOMove(positionToMove, GameConstant.TOKEN_BACKWARD_SPEED);
                    yield return new WaitForSeconds(0.03f);
                }
            }

            if (isMovingTokenToHome)
            {
                SetLayer(GameConstant.TOKEN_DEFAULT_LAYER_INDEX);
                currentPos = 0;
                transform.DOMove(initialPos, GameConstant.TOKEN_BACKWARD_SPEED);
                yield return new WaitForSeconds(0.02f);
                ResetScale();
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            isMovingTokenToHome = false;
        }

        // if token killed, send at home
        public void OnGotKilled()
        {
            // The guard keeps a second retreat from starting while one is already running.
            if (!isMovingTokenToHome)
            {
                StartCoroutine(WaitAndMoveTokenAtHome());

            }
        }

        // token completed its turn, check win, kill or anything left
        void OnStopMoving() {
            // check if this token win the game
            if (currentPos >= END_POS) {
                GetParentScript().OnTurnCompleted(false, true);
                SoundManager.instance.PlaySound(Sounds.TokenPass);
                InGameManager.instance.ShowTokenWinAnimation();
                return;
            }else
            if (currentPos < 52 && !IsOnStopPoint(-10))
            {
                var tokensAtPos = InGameManager.instance.GetTokensAtPos(GetGlobalPos());
                List<TokenScript> killedToken = new List<TokenScript>();
                for (int i = 0; i < tokensAtPos.Length; i++)
                {
                    // Only tokens of other owners at the same global index are captured, and every
                    // such token found is captured.
                    if (tokensAtPos[i].GetParentScript() != GetParentScript())
                    {
                        killedToken.Add(tokensAtPos[i]);
                    }
                }

                if (killedToken.Count > 0)
                {
                    GetParentScript().OnTurnCompleted(true);
                    StartCoroutine(WaitAndShowKillingAnimation(tokenActiveJumpEffectAnimator.transform, killedToken, Camera.main.transform));
                    return;
                }
            }else{
                if(currentPos < 52){
                    SoundManager.instance.PlaySound(Sounds.TokenSafeArea);
                }
            }

            GetParentScript().OnTurnCompleted();

        }

        #endregion

        #region Dependable functions

        /// <summary>
        /// Converts the owner-relative step into a shared board index by adding the owner's offset
        /// and subtracting TOTAL_GLOBAL_POS once if the sum passes it. It returns -1 on the start
        /// spot or in the home lane, so those tokens never match in capture lookups.
        /// </summary>
        public int GetGlobalPos()
        {
            if (currentPos == 0 || currentPos > 51)
            {
                return -1;
            }

            int globalPos = currentPos + GetParentScript().GetGlobalValue();
            if (globalPos > GameConstant.TOTAL_GLOBAL_POS)
            {
                globalPos = globalPos - GameConstant.TOTAL_GLOBAL_POS;
            }

            return globalPos;
        }

        public int GetCurrentPos()
        {
            return currentPos;
        }

        public PlayerScript GetParentScript()
        {
            return parentPlayerScript;
        }

        /// <summary>
        /// Any negative argument means "use currentPos". Everything above 51 counts as safe. On the
        /// track, only the listed owner-relative steps are safe, so the test depends on this
        /// token's owner rather than on the global index.
        /// </summary>
        public bool IsOnStopPoint(int pos = -10)
        {
            if(pos < 0){
                pos = currentPos;
            }
            if(pos > 51){
                return true;
            }

            switch (pos)
            {
                case 1:
                case 9:

                case 14:
                case 22:

                case 27:
                case 35:

                case 40:
                case 48:
                    return true;
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        public bool IsInHomeLane()
        {
            if (currentPos > 51)
            {
                return true;
            }
            return false;
        }

        public void ResetTurn()
        {
            ToggleMovableToken(false);
        }


        /// <summary>
        /// Sets the token's sorting order. When the saved "tokennumber" preference is 2, the
        /// effect's first child is drawn one above the token; otherwise the effect sprite itself is
        /// drawn one below it.
        /// </summary>
        public void SetLayer(int layerIndex)
        {
            tokenSprite.sortingOrder = layerIndex;
            var tokenNumber = PlayerPrefs.GetInt("tokennumber");

            if(tokenNumber==2){
                
                activeTokenEffectSprite.transform.GetChild(0).transform.GetComponent<SpriteRenderer>().sortingOrder = layerIndex+1;
            }else{
                activeTokenEffectSprite.sortingOrder = layerIndex -1 ;

            }


        }

        /// <summary>
        /// Returns 0 when called before Init has cached the sprite.
        /// </summary>
        public int Getlayer()
        {
            if (tokenSprite == null)
            {
                return 0;
            }
            return tokenSprite.sortingOrder;
        }

        /// <summary>
        /// Does nothing during a capture retreat, so an outside placement cannot fight the backward
        /// walk.
        /// </summary>
        public void SetPos(Vector3 pos)
        {
            if (!isMovingTokenToHome)
            {
                transform.DOMove(pos, 0.2f);
            }
        }

        public void SetScale(float scale)
        {
            transform.DOScale(scale, GameConstant.TOKEN_SCALE_SPEED).SetEase(Ease.OutBack);
        }

        public void ResetScale()
        {
            transform.DOScale(1, GameConstant.TOKEN_SCALE_SPEED).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Set by the forward and backward coroutines and cleared by them or by StopGame.
        /// IsTokenMoving combines both flags.
        /// </summary>
        bool isMovingToken, isMovingTokenToHome;

        public bool IsTokenMoving()
        {
            if (isMovingToken || isMovingTokenToHome)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Snaps the token to a position given from outside, but only while it is idle. Values of 0
        /// or less put it back on the start spot, and a negative value is stored as 0. A positive
        /// value places it on the regular path's waypoint updatedPos - 1, and only if that index
        /// exists.
        /// </summary>
        public void ValidatePos(int updatedPos)
        {
            if(IsTokenMoving()){
                return;
            }
         if (currentPos != updatedPos)
            {
                currentPos = updatedPos;
                if (currentPos <= 0)
                {
                    if(currentPos < 0)
                    {
                        currentPos = 0;
                    }
                    transform.position = initialPos;
                    ResetScale();
                    
                }else{
                    WayPoint[] forwardPoints = GetParentScript().GetWayPoint();
                    if(currentPos >= 0 && currentPos - 1 < forwardPoints.Length){
                        transform.position = forwardPoints[currentPos - 1].pos;
                        SetLayer(forwardPoints[currentPos-1].layer);
                    }
                }


            }
        }

        /// <summary>
        /// Clearing both flags makes any running coroutine skip its remaining steps and its
        /// end-of-move handling.
        /// </summary>
        public void StopGame(){
            isMovingToken = isMovingTokenToHome = false;
        }
        
        /// <summary>
        /// Parks the token far off-screen and resets it to the start index, so GetGlobalPos returns
        /// -1 and the token cannot be captured.
        /// </summary>
        public void OnPlayerLeft()
        {
            transform.position = Vector3.one * 1000;
            currentPos = 0;
        }

        #endregion

        #region Animations


        /// <summary>
        /// Each captured token's retreat flag is set, then cleared right before OnGotKilled, so
        /// that the guard in OnGotKilled lets the retreat start. The two parameters are not read.
        /// </summary>
        IEnumerator WaitAndShowKillingAnimation(Transform objectToAnimate, List<TokenScript> killedToken, Transform camTransform)
        {

            for (int i = 0; i < killedToken.Count; i++)
            {
                killedToken[i].isMovingTokenToHome = true;
            }

            for (int i = 0; i < killedToken.Count; i++)
            {
                killedToken[i].isMovingTokenToHome = false;
                killedToken[i].OnGotKilled();
            }

            yield return new WaitForSeconds(0f);

        }

        /// <summary>
        /// Shakes the camera for 1 s, scales the object up to 1.3 times over the first half while
        /// spinning it three full turns about its local up axis, scales it back over the second
        /// half, and then restores the Token child's cached local pose.
        /// </summary>
        IEnumerator WaitAndShowWinAnimation(Transform objectToAnimate, Transform camTransform)
        {
            float duratrion = 1;
            Vector3 initialScale = objectToAnimate.localScale;
            camTransform.DOShakePosition(duratrion, 0.1f, 10, 50);

            objectToAnimate.DOScale(initialScale * 1.3f, duratrion / 2);
            objectToAnimate.DORotate(Vector3.up * (360 * 3), duratrion, RotateMode.LocalAxisAdd);
            yield return new WaitForSeconds(duratrion / 2);

            objectToAnimate.DOScale(initialScale, duratrion / 2);
            yield return new WaitForSeconds(duratrion / 2);

            tokenActiveJumpEffectAnimator.transform.localScale = this.animatorInitialScale;
            tokenActiveJumpEffectAnimator.transform.localPosition = this.animatorInitialPos;
        }

        /// <summary>
        /// Punches the scale by 0.4 times the starting scale for 1 s, waits for the punch to
        /// finish, and then restores the Token child's cached local pose.
        /// </summary>
        IEnumerator WaitAndShowSafeAnimation(Transform objectToAnimate)
        {
            float duratrion = 1;
            Vector3 initialScale = objectToAnimate.localScale;



            objectToAnimate.DOPunchScale(initialScale * 0.4f, duratrion, 10, 0.2f);
            yield return new WaitForEndOfFrame();

            yield return new WaitForSeconds(duratrion);

            tokenActiveJumpEffectAnimator.transform.localScale = this.animatorInitialScale;
            tokenActiveJumpEffectAnimator.transform.localPosition = this.animatorInitialPos;
        }
        #endregion

    }
}
