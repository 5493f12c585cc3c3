using UnityEngine;
using UnityEngine.Events;

namespace JalreTo
{
    /// <summary>
    /// A popup is a child of the PopupManager's object; it hides itself on waking and the
    /// PopupManager shows it.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        protected virtual void Awake()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The popup's close button.
        /// </summary>
        public virtual void onClose()
        {
            PopupManager.instance.hidePopup(this);
        }
    }

    /// <summary>
    /// Shows one popup at a time; showing another hides the current one first.
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
        [System.Serializable]
        public class PopupEvent : UnityEvent<Popup> { }

        public static PopupManager instance;

        public PopupEvent eventPopupShow = new PopupEvent();
        public PopupEvent eventPopupHide = new PopupEvent();

        Popup current;

        void Awake()
        {
            instance = this;
        }

        public void showPopup<T>() where T : Popup
        {
            foreach (Transform child in transform)
            {
                T popup = child.GetComponent<T>();
                if (popup == null)
                {
                    continue;
                }
                if (current != null && current != popup)
                {
                    hidePopup(current);
                }
                current = popup;
                popup.gameObject.SetActive(true);
                eventPopupShow.Invoke(popup);
                return;
            }
            Debug.LogError("PopupManager: no popup " + typeof(T).Name);
        }

        public Popup getCurrentPopup()
        {
            return current;
        }

        public void hidePopup(Popup popup)
        {
            popup.gameObject.SetActive(false);
            if (current == popup)
            {
                current = null;
            }
            eventPopupHide.Invoke(popup);
        }
    }

    /// <summary>
    /// The gem shop. No store runs here, so it only shows and closes.
    /// </summary>
    public class IPopup_IAP : Popup { }
    public class IPopup_RouletteWin : Popup { }
    public class IPopup_HalfPack : Popup { }
    public class Popup_Reward_Custom : Popup { }
    /// <summary>
    /// Rush mode's "time is up".
    /// </summary>
    public class TowerBuilder_Popup_Timedout : Popup { }

    /// <summary>
    /// The first-play tutorial of a mode: shows the child page named after its type. Closing it
    /// starts play.
    /// </summary>
    public class Popup_Tutorial : Popup
    {
        public enum TutoType { flip, pro, rush }

        public static Popup_Tutorial instance;

        public TutoType type;

        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        public void SetType(TutoType newType)
        {
            type = newType;
            foreach (Transform page in transform)
            {
                if (System.Enum.IsDefined(typeof(TutoType), page.name))
                {
                    page.gameObject.SetActive(page.name == type.ToString());
                }
            }
        }

        public override void onClose()
        {
            base.onClose();
            GameManager.instance.FinishTutorial();
        }
    }

    /// <summary>
    /// Previews a locked character: its menu texture, name and price (or the best score that
    /// unlocks an achievement character). The buy button spends the gems and selects it.
    /// </summary>
    public class TowerBuilder_PopUp_SkinPreview : Popup
    {
        ShopScreen_Custom shop;
        StackCharacter character;
        UITexture texture;
        UILabel nameLabel;
        UILabel priceLabel;
        GameObject buyButton;

        protected override void Awake()
        {
            texture = transform.Find("Texture").GetComponent<UITexture>();
            nameLabel = transform.Find("Label_Name").GetComponent<UILabel>();
            priceLabel = transform.Find("Label_Price").GetComponent<UILabel>();
            buyButton = transform.Find("Button_Buy").gameObject;
            base.Awake();
        }

        public void SetShop(ShopScreen_Custom shopScreen)
        {
            shop = shopScreen;
        }

        public void SetPopUp(StackCharacter c, ShopItem_Custom.State state)
        {
            character = c;
            texture.mainTexture = c.menuTexture;
            nameLabel.text = c.displayName;
            bool achievement = state == ShopItem_Custom.State.LOCKEDACHIEVEMENT;
            if (achievement)
            {
                priceLabel.text = Language.get("GameplayScreen.Best", true) + ": " + c.unlockThreshold;
            }
            else
            {
                priceLabel.text = c.price > 0 ? "" + c.price : Language.get("Shop.Free", true);
            }
            buyButton.SetActive(!achievement && c.price > 0);
        }

        /// <summary>
        /// Only gem-priced characters are bought here: social ones (price below 0) need the social
        /// network, which does not run here. Without enough gems nothing happens.
        /// </summary>
        public void onBuyClick()
        {
            int cost = character.price;
            if (cost <= 0 || character.unlockThreshold > 0 || CharacterManager.instance.isOwned(character) || SaveGameSystem.instance.getCoins() < cost)
            {
                return;
            }
            SaveGameSystem.instance.addCoins(-cost);
            SaveGameSystem.instance.setBought(character.id);
            onClose();
            shop.select(character);
        }
    }
}
