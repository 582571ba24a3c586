/*
 * Holds one hero row: display strings, stat ints and floats, skill id lists and unlock condition
 * lists, each a plain get/set with no checks. Hero.InitEncryptedFile fills every property from the
 * config, and Hero.ReadNewAcount later overwrites the progress ones. Most numbers therefore sit in
 * the SetMix form rather than as readable values. ToString writes a subset as a MiniJSON object
 * whose keys match what ReadNewAcount reads back.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
    [Serializable]
    public class HeroData : PrirorioData
    {
        private List<string> unlockCondType;
        private List<string> unlockCondName;
        private List<int> unlockCondValue;
        private string heroName;
        private int isGointo;
        private string type;
        private string profile;
        private string model3d;
        private string icon;
        private string picture;
        private int level;
        private int currExp;
        private int upgradeExp;
        /// <summary>
        /// Holds skill keys as strings, filled in config order.
        /// </summary>
        private List<string> equipSkills;  // list类型的 Key
        private List<string> skillIds;
        private int skillPoint;
        private string weaponPoint;
        private string guidepostPath;
        private int unlock;
        public int id;

        public HeroData()
        {
        }

        /// <summary>
        /// Auto property holding FileControl.SetMix of the config's missRate; ToString leaves it
        /// out, so on reload it comes from the config.
        /// </summary>
        public float MissRate
        {
            get;
            set;
        }

        /// <summary>
        /// Holds an int SetMix result widened to float, because the loader parses showEnemyViewR
        /// with the string overload.
        /// </summary>
        public float ShowEnemyViewR
        {
            get;
            set;
        }

        public string HeroName
        {
            get
            {
                return this.heroName;
            }
            set
            {
                this.heroName = value;
            }
        }

        /// <summary>
        /// Unlike the other stats, stored as the raw config or save number with no mixing.
        /// </summary>
        public int IsGointo
        {
            get
            {
                return this.isGointo;
            }
            set
            {
                this.isGointo = value;
            }
        }

        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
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

        public string Model3d
        {
            get
            {
                return this.model3d;
            }
            set
            {
                this.model3d = value;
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

        public string Picture
        {
            get
            {
                return this.picture;
            }
            set
            {
                this.picture = value;
            }
        }

        /// <summary>
        /// Stored mixed. The save overlay swaps a level that unmixes to 0 for SetMix(1).
        /// </summary>
        public int Level
        {
            get
            {
                return this.level;
            }
            set
            {
                this.level = value;
            }
        }

        /// <summary>
        /// Mixed by the config load; the save overlay copies the saved number as is.
        /// </summary>
        public int CurrExp
        {
            get
            {
                return this.currExp;
            }
            set
            {
                this.currExp = value;
            }
        }

        public int UpgradeExp
        {
            get
            {
                return this.upgradeExp;
            }
            set
            {
                this.upgradeExp = value;
            }
        }

        /// <summary>
        /// The getter hands out the row's own list, so edits by callers persist in PrirorioDic.
        /// </summary>
        public List<string> SkillIds
        {
            get
            {
                return this.skillIds;
            }
            set
            {
                this.skillIds = value;
            }
        }

        public int SkillPoint
        {
            get
            {
                return this.skillPoint;
            }
            set
            {
                this.skillPoint = value;
            }
        }

        /// <summary>
        /// Shared the same way as SkillIds; the loader builds it from the config's equipSkills
        /// array.
        /// </summary>
        public List<string> EquipSkills
        {
            get
            {
                return this.equipSkills;
            }
            set
            {
                this.equipSkills = value;
            }
        }

        public string WeaponPoint
        {
            get
            {
                return this.weaponPoint;
            }
            set
            {
                this.weaponPoint = value;
            }
        }

        public string GuidepostPath
        {
            get
            {
                return this.guidepostPath;
            }
            set
            {
                this.guidepostPath = value;
            }
        }

        /// <summary>
        /// Set mixed from the config and replaced only when the save entry has an unlock key.
        /// </summary>
        public int Unlock
        {
            get
            {
                return this.unlock;
            }
            set
            {
                this.unlock = value;
            }
        }

        public List<string> UnlockCondType
        {
            get { return this.unlockCondType; }
            set { this.unlockCondType = value; }
        }

        public List<string> UnlockCondName
        {
            get { return this.unlockCondName; }
            set { this.unlockCondName = value; }
        }

        /// <summary>
        /// Each element is a MixControl.SetMix result, in config order.
        /// </summary>
        public List<int> UnlockCondValue
        {
            get { return this.unlockCondValue; }
            set { this.unlockCondValue = value; }
        }

        /// <summary>
        /// Besides name, which ReadNewAcount uses to find the row, the written keys include every
        /// field the overlay reads. MissRate, ShowEnemyViewR and the unlock condition lists are not
        /// written.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("name", this.Name);
            dic.Add("heroName", this.HeroName);
            dic.Add("isGointo", this.IsGointo);
            dic.Add("type", this.Type);
            dic.Add("profile", this.Profile);
            dic.Add("model3d", this.Model3d);
            dic.Add("icon", this.Icon);
            dic.Add("picture", this.Picture);
            // Ints are written as held, that is in mixed form, which is why the overlay assigns
            // them without SetMix.
            dic.Add("level", this.Level);
            dic.Add("currExp", this.CurrExp);
            dic.Add("upgradeExp", this.UpgradeExp);
            dic.Add("equipSkills", this.EquipSkills);
            dic.Add("skillIds", this.SkillIds);
            dic.Add("skillPoint", this.SkillPoint);
            dic.Add("weaponPoint", this.WeaponPoint);
            dic.Add("guidepostPath", this.GuidepostPath);
            dic.Add("unlock", this.Unlock);
            return Json.Serialize(dic);
        }

    }
}
