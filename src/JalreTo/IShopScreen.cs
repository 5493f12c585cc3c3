/*
 * Base for the shop screen. Awake sets the static instance. Start subscribes to the arcade's state
 * changes, so TorroDorArcade.instance must exist by then.
 */
using UnityEngine;

namespace JalreTo
{
    /// <summary>
    /// The shop screen shows itself on entering SHOP_SCREEN and hides on any other state.
    /// </summary>
    public abstract class IShopScreen : MonoBehaviour
    {
        public static IShopScreen instance;

        protected virtual void Awake()
        {
            instance = this;
        }

        protected virtual void Start()
        {
            TorroDorArcade.instance.eventStateChange.AddListener(onStateChange);
        }

        /// <summary>
        /// onHide runs on every change to a non-shop state, even when the shop was never shown.
        /// </summary>
        void onStateChange(TorroDorArcade.State oldState, TorroDorArcade.State newState)
        {
            if (newState == TorroDorArcade.State.SHOP_SCREEN)
            {
                onShow(oldState);
            }
            else
            {
                onHide();
            }
        }

        protected abstract void onShow(TorroDorArcade.State oldState);
        protected abstract void onHide();

        public void goBack()
        {
            TorroDorArcade.instance.setState(TorroDorArcade.State.START_SCREEN);
        }

        public void selectCharacter(Character c)
        {
            TorroDorArcade.instance.setCharacter(c);
        }
    }
}
