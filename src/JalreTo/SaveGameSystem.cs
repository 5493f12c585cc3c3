using UnityEngine;

namespace JalreTo
{
    /// <summary>
    /// The saved game, kept with ES2 in save.artik under one tag per value.
    /// </summary>
    public class SaveGameSystem : MonoBehaviour
    {
        const string SAVE = "save.artik?tag=";

        public static SaveGameSystem instance;

        /// <summary>
        /// Raised with the new gem count whenever it changes.
        /// </summary>
        public IntEvent eventOnCoinsUpdate = new IntEvent();

        void Awake()
        {
            instance = this;
        }

        static int load(string tag, int empty)
        {
            return ES2.Exists(SAVE + tag) ? ES2.Load<int>(SAVE + tag) : empty;
        }

        public int getCoins()
        {
            return load("coins", 0);
        }

        /// <summary>
        /// A negative amount spends gems.
        /// </summary>
        public void addCoins(int coins)
        {
            ES2.Save(getCoins() + coins, SAVE + "coins");
            eventOnCoinsUpdate.Invoke(getCoins());
        }

        public int getHighScore()
        {
            return load("highscore", 0);
        }

        public void setHighScore(int score)
        {
            ES2.Save(score, SAVE + "highscore");
        }

        /// <summary>
        /// The gem doubler bought in the store. No store runs here, so only setDuplicate sets it.
        /// </summary>
        public bool hasDuplicate()
        {
            return ES2.Exists(SAVE + "duplicate") && ES2.Load<bool>(SAVE + "duplicate");
        }

        /// <summary>
        /// Stands in for the store's purchase; only tests call it.
        /// </summary>
        public void setDuplicate(bool bought)
        {
            ES2.Save(bought, SAVE + "duplicate");
        }

        public bool isBought(int characterId)
        {
            return ES2.Exists(SAVE + "bought" + characterId);
        }

        public void setBought(int characterId)
        {
            ES2.Save(true, SAVE + "bought" + characterId);
        }

        /// <summary>
        /// The saved character's id, -1 before any choice.
        /// </summary>
        public int getSelectedCharacter()
        {
            return load("character", -1);
        }

        public void setSelectedCharacter(int characterId)
        {
            ES2.Save(characterId, SAVE + "character");
        }
    }

    public class Character : ScriptableObject
    {
        public int id;
        public string internalName;
        public string displayName;
        /// <summary>
        /// Gems; 0 is free, -1, -2 and -3 are social characters (Facebook, Instagram, Twitter).
        /// </summary>
        public int price;
        /// <summary>
        /// Above 0 marks an achievement character, unlocked by a best score of at least this.
        /// </summary>
        public int unlockThreshold;
        public Texture menuTexture;
    }

    public class CharacterManager : MonoBehaviour
    {
        public static CharacterManager instance;

        /// <summary>
        /// Set by the scene; ids run 0 to Length - 1.
        /// </summary>
        public Character[] characters;

        void Awake()
        {
            instance = this;
        }

        public Character getCharacter(int id)
        {
            foreach (Character c in characters)
            {
                if (c.id == id)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// An achievement character is owned once unlocked; any other when free or bought.
        /// </summary>
        public bool isOwned(Character c)
        {
            if (c.unlockThreshold > 0)
            {
                return isUnlocked(c);
            }
            return c.price == 0 || SaveGameSystem.instance.isBought(c.id);
        }

        public bool isUnlocked(Character c)
        {
            return SaveGameSystem.instance.getHighScore() >= c.unlockThreshold;
        }
    }
}
