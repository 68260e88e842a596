/*
 * Shows or hides a UI screen, choosing how by which family the screen belongs to: main menu,
 * in-game TeenPatti, or registration. ToggleScreen records the request and runs the matching
 * coroutine. If a toggle is already in progress, it schedules itself to run again with the latest
 * arguments. When hiding, each family checks its manager's layer for this screen to decide between
 * deactivating it for reuse and destroying it. isAvoidDestroy skips both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TeenPatti
{
    public class ScreenScript : MonoBehaviour
    {

        [Header("Screen Name")]
        public UIHandllerScreen uiScreen;

        [Header("Event Name")]
        public ScreenType screenType;

        [Header("Event Name TeenPatti")]
        public InGameScreensTeenPatti inGameTeenPattiScreenType;
        /// <summary>
        /// True only while a hide is being processed inside a coroutine; IsHiding exposes it.
        /// </summary>
        bool isHidingScreen;
        bool isAnimatingScreen;
        /// <summary>
        /// Holds the isAvoidDestroy argument from the last ToggleScreen call, for the deferred
        /// retry.
        /// </summary>
        bool isWaitingForMethodToCallAgain;
        bool isShowCurrentScreen;
        bool isDestroyCurrentScren;

        /// <summary>
        /// Replays the most recent ToggleScreen request using the stored arguments.
        /// </summary>
        void WaitAndCallMethodAgain()
        {
            ToggleScreen(isShowCurrentScreen, isDestroyCurrentScren);
        }
        public void ToggleScreen(bool isShow, bool isAvoidDestroy = false)
        {
            // Stored before the busy check, so a deferred retry uses the newest request even if
            // several arrive while busy.
            isShowCurrentScreen = isShow;
            isDestroyCurrentScren = isAvoidDestroy;
            // Only AnimateMainMenuScreen sets this flag, and every coroutine clears it before its
            // first yield. StartCoroutine runs up to that yield at once, so this branch is reached
            // only by calls made during that stretch, such as from an Animate call.
            if (isAnimatingScreen)
            {
                // The IsInvoking check keeps at most one retry pending.
                if (!IsInvoking("WaitAndCallMethodAgain"))
                {
                    Invoke("WaitAndCallMethodAgain", 0.0f);
                }
                return;
            }
            isHidingScreen = false;
            switch (uiScreen)
            {
                case UIHandllerScreen.MainMenu:
                    StartCoroutine(AnimateMainMenuScreen(isShow, isAvoidDestroy));
                    break;
                case UIHandllerScreen.InGameTeenPatti:
                    StartCoroutine(AnimateInGameScreenTeenPatti(isShow, isAvoidDestroy));
                    break;
                case UIHandllerScreen.Registration:
                    StartCoroutine(AnimateRegisrationScreen(isShow, isAvoidDestroy));
                    break;
                default:
                    {
                        Debug.LogError("Unhandled Screen in ScreenScript.ToggleScreen");
                        break;
                    }
            }
        }

        IEnumerator AnimateMainMenuScreen(bool isShowStartAnimation, bool isAvoidDestroy)
        {

            isAnimatingScreen = true;
            // Every AnimatableObject under this screen plays its show or hide animation; the hide
            // or destroy below follows in the same frame.
            foreach (AnimatableObject animatableObject in GetComponentsInChildren<AnimatableObject>())
            {
                animatableObject.Animate(isShowStartAnimation);
            }

            if (!isShowStartAnimation)
            {
                isHidingScreen = true;
                // If no MainMenuController exists, LAYER_3 is assumed, so the screen is
                // deactivated rather than destroyed.
                UIScreenLayers screenLayer = UIScreenLayers.LAYER_3;
                if (MainMenuController.instance != null)
                {
                    screenLayer = MainMenuController.instance.GetScreenLayer(screenType);
                }
                if (!isAvoidDestroy)
                {
                    // Main-menu screens on LAYER_3 are kept and deactivated; screens on any other
                    // layer are destroyed.
                    if (screenLayer != UIScreenLayers.LAYER_3)
                    {
                        DestroyScreen();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
            isHidingScreen = false;
            isAnimatingScreen = false;
            yield return new WaitForEndOfFrame();
        }
        IEnumerator AnimateInGameScreenTeenPatti(bool isShowStartAnimation, bool isAvoidDestroy)
        {
            if (!isShowStartAnimation)
            {
                isHidingScreen = true;
                UIScreenLayers screenLayer = UIScreenLayers.LAYER_3;
                if (InGameManagerUITeenPatti.instance != null)
                {
                    screenLayer = InGameManagerUITeenPatti.instance.GetScreenLayer(inGameTeenPattiScreenType);
                }
                else
                {
                    Debug.LogError("1 Null reference exception found InGameManagerUITeenPatti instanc is null in AnimateInGameScreens.ScreenScript ");
                }
                if (!isAvoidDestroy)
                {
                    // This is the reverse of the main menu: in-game screens on LAYER_0 are kept
                    // and deactivated, and all others are destroyed. A missing UI manager leaves
                    // LAYER_3, so the screen is destroyed.
                    if (screenLayer != UIScreenLayers.LAYER_0)
                    {
                        DestroyScreen();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
            isHidingScreen = false;
            isAnimatingScreen = false;

            if (InGameManagerUITeenPatti.instance == null)
            {
                Debug.LogError("2 Null reference exception found InGameUiManager instanc is null in AnimateInGameScreens.ScreenScript ");
            }
            yield return new WaitForEndOfFrame();
        }

        IEnumerator AnimateRegisrationScreen(bool isShowStartAnimation, bool isAvoidDestroy)
        {

            if (!isShowStartAnimation)
            {
                isHidingScreen = true;

                // Registration screens have no layer lookup and are destroyed on hide unless
                // isAvoidDestroy is set.
                if (!isAvoidDestroy)
                {
                    DestroyScreen();
                }
            }
            isHidingScreen = false;
            isAnimatingScreen = false;
            yield return new WaitForEndOfFrame();

        }

        public bool IsHiding()
        {
            return isHidingScreen;
        }

        public void DestroyScreen()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Returns the boxed enum for this screen's family. Registration and any other family log
        /// an error and fall back to screenType.
        /// </summary>
        public object GetScreenType()
        {
            switch (uiScreen)
            {
                case UIHandllerScreen.MainMenu:
                    return screenType;
                case UIHandllerScreen.InGameTeenPatti:
                    return inGameTeenPattiScreenType;
                default:
                    {
                        Debug.LogError("Unhandled Screen in ScreenScript.ToggleScreen");
                        break;
                    }
            }
            return screenType;
        }

        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }
}
