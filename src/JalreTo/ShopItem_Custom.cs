/*
 * Drives one shop tile: Awake looks up its child widgets by name, and setState shows or hides the
 * price, icon, lock, tick and collider for the new state, then stores that state. The stored state
 * is read before it is overwritten, so a move out of LOCKED plays the bought particles and a move
 * out of LOCKEDACHIEVEMENT clears the notification key. The notification dot shows while an ES2
 * key built from internalName is absent, so SetInternalName has to run before any notification
 * call. setTier picks the button sprite and the selection particle colour; button is not looked up
 * in Awake, so it must already be set.
 */
using UnityEngine;

namespace JalreTo {
    public class ShopItem_Custom : MonoBehaviour {
        public enum State {
            LOCKED,
            UNLOCKED,
            SELECTED,
            LOCKEDACHIEVEMENT,
            UNLOCKEDACHIEVEMENT,
            DISABLED
        }

        /// <summary>
        /// Holds the previous state while setState runs. Because the default is LOCKED, a fresh
        /// tile set to UNLOCKED plays the bought particles on that first call.
        /// </summary>
        public State state = State.LOCKED;
        public UITexture texture;
        GameObject selectedTick;
        ParticleSystem selectedParticles, boughtParticles;

        public UILabel priceText;
        public UISprite button;
        UISprite icon;
        UISprite lockSprite;
        GameObject notificationSprite;
        int tier;
        string internalName;

        /// <summary>
        /// Each child is found by exact name; a missing child leaves Find returning null, and the
        /// chained GetComponent call then throws. The notification dot starts hidden until
        /// UpdateNotification decides.
        /// </summary>
        void Awake() {
			priceText = transform.Find("Price_Label").GetComponent<UILabel>();
            icon = transform.Find("Icon").GetComponent<UISprite>();
            lockSprite = transform.Find("LockSprite").GetComponent<UISprite>();
            texture = transform.Find("Texture").GetComponent<UITexture>();
            selectedTick = transform.Find("Sprite_Selected").gameObject;
            selectedParticles = transform.Find("Selected_Particles").GetComponent<ParticleSystem>();
            boughtParticles = transform.Find("Bought_Particles").GetComponent<ParticleSystem>();
            notificationSprite = transform.Find("NotificationPrefab").gameObject;

            notificationSprite.gameObject.SetActive(false);
        }

        public void setState(State newState) {
            // Only DISABLED greys the texture; every other state shows it white.
            texture.color = Color.white;
            switch (newState) {
            case State.LOCKED:
                GetComponent<BoxCollider>().enabled = true;
                selectedTick.SetActive(false);
                lockSprite.gameObject.SetActive(false);
                break;

            case State.UNLOCKED:
                GetComponent<BoxCollider>().enabled = true;
                selectedTick.SetActive(false);

                // Only UNLOCKED and SELECTED set the button alpha, restoring it to fully opaque.
                Color c = button.color;
                c.a = 1.0f;
                button.color = c;
                priceText.gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
                lockSprite.gameObject.SetActive(false);
                break;

            case State.SELECTED:
                GetComponent<BoxCollider>().enabled = true;
                selectedTick.SetActive(true);
                
                Color c2 = button.color;
                c2.a = 1.0f;
                button.color = c2;

                // Resetting both tweens to their start makes the tick animation replay on every
                // selection, not just the first.
                selectedTick.GetComponent<TweenScale>().enabled = true;
                selectedTick.GetComponent<TweenScale>().ResetToBeginning();
                selectedTick.GetComponent<TweenPosition>().enabled = true;
                selectedTick.GetComponent<TweenPosition>().ResetToBeginning();

                FeedBackButton();


                // Setting time to 0 before Play restarts the burst from its beginning even if it
                // was already playing.
                selectedParticles.time = 0;
                selectedParticles.Play();
                lockSprite.gameObject.SetActive(false);
                priceText.gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
                break;

			case State.LOCKEDACHIEVEMENT:
				GetComponent<BoxCollider>().enabled = true;
				selectedTick.SetActive(false);
				priceText.gameObject.SetActive(false);
				icon.gameObject.SetActive(false);
				lockSprite.gameObject.SetActive(true);
				UpdateNotification();
                break;

			case State.UNLOCKEDACHIEVEMENT:
				GetComponent<BoxCollider>().enabled = true;
				selectedTick.SetActive(false);
				priceText.gameObject.SetActive(false);
				icon.gameObject.SetActive(false);
				lockSprite.gameObject.SetActive(false);

                // On LOCKEDACHIEVEMENT to UNLOCKEDACHIEVEMENT the saved key is deleted, so the
                // UpdateNotification call below shows the dot again for the newly unlocked item.
                if (state == State.LOCKEDACHIEVEMENT)
                {
                    DeleteNotification();
                }
				UpdateNotification();
                break;

			case State.DISABLED:
				GetComponent<BoxCollider>().enabled = false;
                texture.color = Color.gray;
                break;
            }

            // Only a transition out of LOCKED counts as a purchase: LOCKED to SELECTED plays the
            // particles, UNLOCKED to SELECTED does not.
            if (state == State.LOCKED) {
                if (newState == State.UNLOCKED || newState == State.SELECTED || newState == State.UNLOCKEDACHIEVEMENT) {
                    boughtParticles.time = 0;
                    boughtParticles.Play();
                }
            }

            state = newState;
        }

        public void UpdateNotification()
        {
            // The dot is visible while no value is saved under this item's key and hidden once
            // SaveNotification has written one.
            notificationSprite.SetActive(!ES2.Exists("save.artik?tag=" + internalName));
        }

        public void FeedBackButton()
        {
            GetComponent<TweenScale>().enabled = true;
            GetComponent<TweenScale>().ResetToBeginning();
        }

        /// <summary>
        /// Only the two achievement states write the key, so in any other state this call leaves
        /// the dot unchanged.
        /// </summary>
        public void SaveNotification()
        {
            if (state == State.LOCKEDACHIEVEMENT || state == State.UNLOCKEDACHIEVEMENT)
            {
                ES2.Save(true, "save.artik?tag=" + internalName);
                UpdateNotification();
            }
        }

        void DeleteNotification()
        {
            ES2.Delete("save.artik?tag=" + internalName);
        }

        public void SetInternalName(string name)
        {
            // For a name "Foo" the stored value is "FooNoti", giving the key
            // "save.artik?tag=FooNoti".
            internalName = name + "Noti";
        }

        /// <summary>
        /// Tier -10 marks an achievement item; none of the later branches match it, so it keeps the
        /// achievement sprite. Any other value outside 1 to 3 leaves the sprite and colour
        /// unchanged.
        /// </summary>
        public void setTier(int t) {
            tier = t;
            if (tier == -10)
            {
                button.spriteName = "BuildingSelectionAchievement";
                selectedParticles.startColor = new Color32(255, 77, 121, 255);
            }
            if (tier == 1) {
                button.spriteName = "BuildingSelectionCommon";
                selectedParticles.startColor = new Color32(255, 77, 121, 255);
            } else if (tier == 2) {
                button.spriteName = "BuildingSelectionRare";
                selectedParticles.startColor = new Color32(77, 254, 204, 255);
            } else if (tier == 3) {
                button.spriteName = "BuildingSelectionLegendary";
                selectedParticles.startColor = new Color32(77, 110, 254, 255);
            }
        }
    }
}
