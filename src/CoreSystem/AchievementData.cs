/*
 * Plain holder for one achievement row, filled by Achievement.AddInvariant and read back from
 * PrirorioDic.invariant. Name is inherited from InvariantData and doubles as the dictionary key.
 * Every property is a bare get/set over its field, with no checks or copying, so the lists
 * assigned are the very lists the loader built.
 */
using System.Collections.Generic;
using MiniJSON;

namespace CoreSystem
{
    public class AchievementData : InvariantData
    {
        /// <summary>
        /// Leaves strings and lists null and ints 0 until the loader's object initializer and list
        /// assignments fill them.
        /// </summary>
        public AchievementData()
        { }
        private string achievementName;
        private string profile;
        private string icon;
        private string unlockProfile;
        private string targetType;
        private string targetName;
        /// <summary>
        /// Holds the MixControl.SetMix form of the config's targetValue, as the loader stores it,
        /// not the raw number.
        /// </summary>
        private int targetValue;
        /// <summary>
        /// The three unlockCond lists are filled in the config's array order; unlockCondValue
        /// elements are MixControl.SetMix results.
        /// </summary>
        private List<string> unlockCondType;
        private List<string> unlockCondName;
        private List<int> unlockCondValue;
        /// <summary>
        /// Strings copied one by one from the config's allTarget array, in order.
        /// </summary>
        private List<string> allTarget;
        private string awardIcon;
        private string awardType;
        private string awardName;
        /// <summary>
        /// Like targetValue, this holds the MixControl.SetMix form of the config's awardValue.
        /// </summary>
        private int awardValue;

        public string AchievementName
        {
            get
            {
                return this.achievementName;
            }
            set
            {
                this.achievementName = value;
            }
        }

        public string Profile
        {
            get
            {
                return this.profile;
            }
            set
            {
                this.profile = value;
            }
        }

        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
            }
        }

        public string UnlockProfile
        {
            get
            {
                return this.unlockProfile;
            }
            set
            {
                this.unlockProfile = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so a caller that edits it changes this row
        /// for every other reader.
        /// </summary>
        public List<string> UnlockCondType
        {
            get
            {
                return this.unlockCondType;
            }
            set
            {
                this.unlockCondType = value;
            }
        }

        public List<string> UnlockCondName
        {
            get
            {
                return this.unlockCondName;
            }
            set
            {
                this.unlockCondName = value;
            }
        }

        public List<int> UnlockCondValue
        {
            get
            {
                return this.unlockCondValue;
            }
            set
            {
                this.unlockCondValue = value;
            }
        }

        public string AwardIcon
        {
            get
            {
                return this.awardIcon;
            }
            set
            {
                this.awardIcon = value;
            }
        }

        public string AwardType
        {
            get
            {
                return this.awardType;
            }
            set
            {
                this.awardType = value;
            }
        }

        public string AwardName
        {
            get
            {
                return this.awardName;
            }
            set
            {
                this.awardName = value;
            }
        }

        /// <summary>
        /// Returns the mixed value exactly as stored; nothing in this class converts it back.
        /// </summary>
        public int AwardValue
        {
            get
            {
                return this.awardValue;
            }
            set
            {
                this.awardValue = value;
            }
        }

        public string TargetType
        {
            get { return this.targetType; }
            set { this.targetType = value; }
        }

        public string TargetName
        {
            get { return this.targetName; }
            set { this.targetName = value; }
        }

        /// <summary>
        /// Returns the mixed target value as stored by the loader.
        /// </summary>
        public int TargetValue
        {
            get { return this.targetValue; }
            set { this.targetValue = value; }
        }

        /// <summary>
        /// Same sharing as the other list properties: the returned list is the row's own instance.
        /// </summary>
        public List<string> AllTarget
        {
            get { return this.allTarget; }
            set { this.allTarget = value; }
        }


    }
}
