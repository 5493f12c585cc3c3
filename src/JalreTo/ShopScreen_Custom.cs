/*
 * Builds one shop tile per character by cloning the grid's first child. Each clone is named with
 * the zero-padded id, a dot and the character's internal name. getShopItem finds tiles by that
 * prefix, and onCharSelected parses the id back from a clicked tile's name. onShow recomputes
 * every tile's state from CharacterManager and the current character. Tutorial events held in
 * onTutorialShop can override those states. Clicking an owned character selects it; clicking any
 * other opens a skin preview popup after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorroDorArcade = JalreTo.TorroDorArcade;

namespace JalreTo {
    public class ShopScreen_Custom : IShopScreen {
        Character selectedChar;
        UIScrollView scrollView;
        UIGrid charGrid;
        /// <summary>
        /// Set when the tutorial reaches SSHOP. Cleared at FINISH, or once the tutorial character
        /// has been previewed.
        /// </summary>
        private bool onTutorialShop = false;

        protected override void Awake() {
            base.Awake();
            scrollView = transform.Find("Scroller").GetComponent<UIScrollView>();
            charGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

            transform.Find("Top").Find("Label_Shop").GetComponent<UILabel>().text = Language.get("Shop.Shop", true);
        }

        protected override void Start() {
            base.Start();
            TowerBuilder_TutorialManager.instance.eventOnTutorialStateChange.AddListener(OnTutorialStep);
            populateCharacters();
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape) && PopupManager.instance.getCurrentPopup() == null) {
                onBackClick();
            }
        }

        /// <summary>
        /// Destroying any SpringPanel left on the scroller stops a scroll spring still in progress
        /// from carrying over to the next time the screen is shown.
        /// </summary>
        void OnDisable() {
            SpringPanel s = transform.Find("Scroller").GetComponent<SpringPanel>();
            if (s != null) {
                Destroy(s);
            }
        }

        protected override void onHide() {
            gameObject.SetActive(false);
        }

        private void OnTutorialStep(TowerBuilder_TutorialManager.TutorialState newState)
        {
            if (newState == TowerBuilder_TutorialManager.TutorialState.SSHOP)
            {
                onTutorialShop = true;
            }
            if (newState == TowerBuilder_TutorialManager.TutorialState.FINISH)
            {
                onTutorialShop = false;
                // Re-running onShow when the tutorial finishes replaces the tutorial's LOCKED or
                // DISABLED overrides with each tile's normal state.
                onShow(TorroDorArcade.State.SHOP_SCREEN);
            }
        }

        protected override void onShow(TorroDorArcade.State oldState) {
            selectedChar = TorroDorArcade.instance.getCurrentCharacter();
            gameObject.SetActive(true);

            // Characters with a positive unlockThreshold are achievement items judged by
            // isUnlocked; all others are judged by isOwned. In both cases the current character
            // becomes SELECTED.
            foreach (Character c in CharacterManager.instance.characters) {
                ShopItem_Custom itemCharacterScript = getShopItem(c);


                if (c.unlockThreshold > 0) {
                    if (CharacterManager.instance.isUnlocked(c)) {
                        if (selectedChar == c) {
                            itemCharacterScript.setState(ShopItem_Custom.State.SELECTED);
                        } else {
                            itemCharacterScript.setState(ShopItem_Custom.State.UNLOCKEDACHIEVEMENT);
                        }
                    } else {
                        itemCharacterScript.setState(ShopItem_Custom.State.LOCKEDACHIEVEMENT);
                    }
                } else if (CharacterManager.instance.isOwned(c)) {
                    if (selectedChar == c) {
                        itemCharacterScript.setState(ShopItem_Custom.State.SELECTED);
                    } else {
                        itemCharacterScript.setState(ShopItem_Custom.State.UNLOCKED);
                    }
                } else {
                    itemCharacterScript.setState(ShopItem_Custom.State.LOCKED);
                }

                // This runs after the normal state is set, so it replaces it. During the tutorial
                // only characters priced 100 stay clickable as LOCKED, every other tile becomes
                // DISABLED, and scrolling is turned off.
                if (onTutorialShop)
                {
                    scrollView.enabled = false;
                    if (c.price == 100)
                    {
                        itemCharacterScript.setState(ShopItem_Custom.State.LOCKED);
                    } else
                    {
                        itemCharacterScript.setState(ShopItem_Custom.State.DISABLED);
                    }
                } else
                {
                    scrollView.enabled = true;
                }
            }
            // Passing the current character's tile through onCharSelected re-selects it, because
            // the current character is expected to be owned.
            GameObject uiChar = getShopItem(TorroDorArcade.instance.getCurrentCharacter()).gameObject;
            onCharSelected(uiChar);
        }


        public void onCharSelected(GameObject uiChar) {
            int charId;
            // The part of the name before the first dot is the id, so "007.Foo" gives 7. A name
            // without a numeric prefix makes the click do nothing.
            if (!int.TryParse(uiChar.name.Split('.')[0], out charId)) return;
            Character c = CharacterManager.instance.getCharacter(charId);
			bool owned = CharacterManager.instance.isOwned(c);
			if (owned) {
				getShopItem(c).SaveNotification();
				select(c);
			} else {
                StartCoroutine(SetSkinPreview(c));
			}
        }

        /// <summary>
        /// The item is marked as seen and its press animation started before the popup opens.
        /// </summary>
        private IEnumerator SetSkinPreview(Character c)
        {
            ShopItem_Custom item = getShopItem(c);
            item.SaveNotification();
            item.FeedBackButton();

            // The 0.25 second wait lets the tile's scale tween play before the popup covers it.
            yield return new WaitForSeconds(0.25f);
            PopupManager.instance.showPopup<TowerBuilder_PopUp_SkinPreview>();
            // This relies on getCurrentPopup returning the popup that showPopup just opened.
            TowerBuilder_PopUp_SkinPreview previewPopUp = PopupManager.instance.getCurrentPopup().GetComponent<TowerBuilder_PopUp_SkinPreview>();
            previewPopUp.SetShop(this);
            previewPopUp.SetPopUp((StackCharacter)c, item.state);
            // Previewing the price-100 character during the tutorial advances it. The flag is
            // cleared first so a second preview cannot advance it again.
            if (onTutorialShop && c.price == 100)
            {
                onTutorialShop = false;
                TowerBuilder_TutorialManager.instance.NextStep();
            }
        }

        public void onBackClick() {
            goBack();
        }

        /// <summary>
        /// After the purchase popup opens, the current selection is applied again through the base
        /// class.
        /// </summary>
        public void onDuplicateClick() {
            PopupManager.instance.showPopup<IPopup_IAP>();
            selectCharacter(selectedChar);
        }

        public void onAnimInFinish() {
            GetComponent<Animator>().enabled = false;
        }

        public void onAnimOutFinish() {
            goBack();
        }

        void populateCharacters() {

            // The grid's first child acts as a template: it is cloned once per character and
            // destroyed after the loop.
            GameObject uiCharacter = charGrid.transform.GetChild(0).gameObject;
            foreach (Character c in CharacterManager.instance.characters) {
                ShopItem_Custom itemCharacter = NGUITools.AddChild(uiCharacter.transform.parent.gameObject, uiCharacter).GetComponent<ShopItem_Custom>();
                // D3 pads the id to three digits, so id 7 becomes "007.Name", which is the prefix
                // that getShopItem and onCharSelected rely on.
                itemCharacter.name = "" + string.Format("{0:D3}", c.id) + "." + c.internalName;

                itemCharacter.SetInternalName(c.internalName);

                // The tier thresholds are checked from highest to lowest, so a price meeting both
                // thresholds gets tier 3.
                if (c.price >= TorroDorArcade.instance.configuration.characterTier3Start) {
                    itemCharacter.setTier(3);
                } else if (c.price >= TorroDorArcade.instance.configuration.characterTier2Start) {
                    itemCharacter.setTier(2);
                } else {
                    itemCharacter.setTier(1);
                }



				// This runs after the price tier, so an achievement character ends up with the
				// achievement sprite whatever its price.
				if (c.unlockThreshold > 0) {
					itemCharacter.setTier(-10);
				}

                UITexture texture = itemCharacter.texture;
                texture.mainTexture = c.menuTexture;

                texture.MakePixelPerfect();
                // MakePixelPerfect sets the widget to the texture's own size; it is then scaled to
                // the configured height while keeping the aspect ratio. For example, 200x100 with
                // characterHeight 100 gives a scale of 2 and a result of 100x50.
                float scale = (float) texture.height / TorroDorArcade.instance.configuration.characterHeight;
                texture.height = (int) (TorroDorArcade.instance.configuration.characterHeight);
                texture.width = (int) (texture.width / scale);

                // Any price of 0 or below shows the localized "free" text; -1, -2 and -3 also
                // switch the icon to a social network sprite below.
                itemCharacter.priceText.text = c.price > 0 ? "" + c.price : Language.get("Shop.Free", true);

                string iconSprite = "GemIconShaded";
                if (c.price == -1) {
                    iconSprite = "FacebookIcon";
                } else if (c.price == -2) {
                    iconSprite = "InstagramIcon";
                } else if (c.price == -3)
                {
                    iconSprite = "TwitterIcon";
                } 

                itemCharacter.transform.Find("Icon").GetComponent<UISprite>().spriteName = iconSprite;
                UIEventTrigger eventTrigger = itemCharacter.GetComponent<UIEventTrigger>();
                // The delegate binds onCharSelected by its name string and passes the tile as its
                // single argument, so renaming that method breaks every tile's click.
                EventDelegate ed = new EventDelegate(this, "onCharSelected");
                ed.parameters[0] = new EventDelegate.Parameter(itemCharacter.gameObject);
                EventDelegate.Add(eventTrigger.onClick, ed);

                // This initial state only distinguishes owned from not owned; onShow later sets
                // the full state.
                itemCharacter.setState(CharacterManager.instance.isOwned(c) ? ShopItem_Custom.State.UNLOCKED : ShopItem_Custom.State.LOCKED);
            }
            Destroy(uiCharacter);
            charGrid.enabled = true;

            // For example, 10 tiles with maxPerLine 3 give ceil(11 / 3) = 4 lines, so scrolling
            // stays on and the grid is pivoted to the top. Fewer than 4 lines turn scrolling off.
            int lines = Mathf.CeilToInt((charGrid.GetChildList().Count + 1) / (float)charGrid.maxPerLine);
            if (lines < 4) {
                scrollView.enabled = false;
            } else {
                charGrid.pivot = UIWidget.Pivot.Top;
                charGrid.enabled = true;
            }

            Invoke("repositionBottom", 0.2f);
        }

        void repositionBottom() {
            GameObject b = getShopItem(CharacterManager.instance.getCharacter(CharacterManager.instance.characters.Length - 1)).gameObject;
        }

        /// <summary>
        /// Linear search over the grid's children by the "NNN." prefix; returns null when no tile
        /// matches.
        /// </summary>
        ShopItem_Custom getShopItem(Character c) {
            foreach (Transform child in charGrid.transform) {
                if (child.name.StartsWith("" + string.Format("{0:D3}", c.id) + ".")) {
                    return child.GetComponent<ShopItem_Custom>();
                }
            }
            return null;
        }

        /// <summary>
        /// The previously selected tile is reset to UNLOCKED only if that character is owned. The
        /// new tile is then marked SELECTED, and the choice is passed to the base selectCharacter.
        /// </summary>
        public void select(Character c) {
            if (selectedChar != null && CharacterManager.instance.isOwned(selectedChar)) {
                getShopItem(selectedChar).setState(ShopItem_Custom.State.UNLOCKED);
            }
            getShopItem(c).setState(ShopItem_Custom.State.SELECTED);
            selectedChar = c;

            selectCharacter(selectedChar);
            Audio.instance.playName("button");
        }
    }
}
