/*
 * Holds the settings of one level as fields edited in the Unity inspector: its menu placement,
 * level type, gravity, completion awards, experience coefficient, unlocking user level, excluded
 * shop parts and text colors. Each value sits in a private serialized field behind a plain get/set
 * property. The two awards are the exception: they are packed into CurrencyItem values on read and
 * unpacked on write. getExpByMeters turns a travelled distance into experience using the
 * coefficient.
 */
using UnityEngine;
using RC.Currency;
using static RC.Level.Level;

namespace RC.Level
{
    public class LevelInfo: MonoBehaviour
    {
        [SerializeField]
        private string levelMenuPlaneName;
        [SerializeField]
        private LevelName levelName;
        [SerializeField]
        private int levelPositionInMenu;
        [SerializeField]
        private LevelType levelType;
        [SerializeField]
        private float gravityForce;
        [SerializeField]
        private CurrencyType awardForFirstCompleteCurrType;
        [SerializeField]
        private int awardForFirstCompleteCount;
        [SerializeField]
        private CurrencyType awardForCompleteCurrType;
        [SerializeField]
        private int awardForCompleteCount;
        [SerializeField]
        private float expCoeff;
        [SerializeField]
        private int userLevelUnlocked;
        [SerializeField]
        private CoreDataShop.PartType[] excludeParts = new CoreDataShop.PartType[0];
		[SerializeField]
		private Color textColor = Color.white;
		[SerializeField]
		private Color textOutlineColor = new Color(0,0,0,0);


        public string LevelMenuPlaneName {
            get { return levelMenuPlaneName; }
            set { levelMenuPlaneName = value;}
        }
        public LevelName LevelName
        {
            get { return levelName; }
            set { levelName = value; }
        }
        public int LevelPositionInMenu
        {
            get { return levelPositionInMenu; }
            set { levelPositionInMenu = value; }
        }
        public LevelType LevelType
        {
            get { return levelType; }
            set { levelType = value; }
        }
        public float GravityForce
        {
            get { return gravityForce; }
            set { gravityForce = value; }
        }
        /// <summary>
        /// Each read builds a new CurrencyItem from the count and currency-type fields, so changing
        /// the returned item leaves this level unchanged. Assigning splits the item back into those
        /// two serialized fields.
        /// </summary>
        public CurrencyItem AwardForFirstComplete
        {
            get { return new CurrencyItem(awardForFirstCompleteCount, awardForFirstCompleteCurrType); }
            set
            {
                awardForFirstCompleteCount = value.Money;
                awardForFirstCompleteCurrType = value.CurrencyType;
            }
        }
        public CurrencyItem AwardForComplete
        {
            get { return new CurrencyItem(awardForCompleteCount, awardForCompleteCurrType); }
            set
            {
                awardForCompleteCount = value.Money;
                awardForCompleteCurrType = value.CurrencyType;
            }
        }
        public float ExpCoeff
        {
            get { return expCoeff; }
            set { expCoeff = value; }
        }
        public int UserLevelUnlocked
        {
            get { return userLevelUnlocked; }
            set { userLevelUnlocked = value; }
        }
        /// <summary>
        /// A null assignment is replaced with an empty array, so readers can loop over the result
        /// without a null check. A non-null array is stored as the same reference that was passed
        /// in.
        /// </summary>
        public CoreDataShop.PartType[] ExcludeParts
        {
            get { return excludeParts; }
            set
            {
                if (value == null)
                {
                    excludeParts = new CoreDataShop.PartType[0];
                }
                else
                {
                    excludeParts = value;
                }
            }
        }
        /// <summary>
        /// Multiplies meters by expCoeff and casts to int, which drops the fraction toward zero:
        /// with expCoeff 0.5 and 123.7 meters, the product 61.85 gives 61.
        /// </summary>
        public int getExpByMeters(float meters)
        {
            return (int)(expCoeff*meters);
        }

		public Color TextColor {
			get {
				return textColor;
			}
			set {
				textColor = value;
			}
		}

		public Color TextOutlineColor {
			get {
				return textOutlineColor;
			}
			set {
				textOutlineColor = value;
			}
		}
    }
}
