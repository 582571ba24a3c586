/*
 * Holds one player's settings and progress as a PrirorioData entry and turns them into a JSON save
 * string. The coin total is stored only in mixed form: PlayerCoinInit and ChangePlayerCoin write
 * it through MixControl.SetMix, and Coin reads it back through MixControl.GetMix, so callers must
 * use these members rather than the field. ChangePlayerCoin also reports each change to the shared
 * statistics store under the "coin" category. ToString gathers the saved fields into a dictionary
 * that MiniJSON serializes; Code and the three SDK reward lists are not part of it.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using System.Security.Cryptography;

namespace CoreSystem
{
    [Serializable]
    public class PlayerData : PrirorioData
    {
        string deviceID;
        int code;
        List<string> sdkRewardTypes;
        List<string> sdkRewardNames;
        List<string> sdkRewardValues;
        /// <summary>
        /// Mixed form of the coin total. Each write in this class goes through MixControl.SetMix,
        /// so the raw number here is not the player's coin count.
        /// </summary>
        int coin;
        List<string> gointoHeroes;
        int talent;
        int talentMax;
        int randomFactor;
        List<string> agentias;
        List<string> props;
        public string ChapterName { get; set; }
        public int SectionLevel { get; set; }
        public string Language { get; set; }
        public int Difficulty { get; set; }
        int mapId;
        public float MusicSize { get; set; }
        public int MusicSwitch { get; set; }
        public float SoundSize { get; set; }
        public int SoundSwitch { get; set; }
        public int GameQuality { get; set; }
        public int AdCount { get; set; }
        public int Day { get; set; }
        public int AdMaxCount { get; set; }
        public int AdIntervalTime { get; set; }
        public int LastTime { get; set; }
        public int AddCoin { get; set; }
        /// <summary>
        /// Decodes the stored value on each read, so the result is whatever MixControl.GetMix makes
        /// of the mixed field.
        /// </summary>
        public int Coin{
            get{
                return MixControl.GetMix(coin);
            }
        }
        /// <summary>
        /// Sets the total outright and records nothing in the statistics, unlike ChangePlayerCoin.
        /// </summary>
        public void PlayerCoinInit(int count){
            coin=MixControl.SetMix(count);
        }
        /// <summary>
        /// Adds count to the total by decoding, adding and mixing again; a negative count spends
        /// coins.
        /// </summary>
        public void ChangePlayerCoin(int count)
        {
            // Only gains are capped: a count of 1500000000 becomes 999999999, while a count of -50
            // passes unchanged and lowers the total by 50.
            if (count > 999999999)
            {
                count = 999999999;
            }
            coin=MixControl.SetMix(MixControl.GetMix(coin) + count);
            // A gain (clamped) is added to coin/gain, a spending to coin/use.
            CoreSystem.PrirorioDic.AddStatisticsValue("coin", count < 0 ? "use" : "gain", Math.Abs(count));
        }

        public List<string> GointoHeroes
        {
            get
            {
                return gointoHeroes;
            }

            set
            {
                gointoHeroes = value;
            }
        }


        public int Talent
        {
            get
            {
                return talent;
            }

            set
            {
                talent = value;
            }
        }

        public List<string> Agentias
        {
            get
            {
                return agentias;
            }

            set
            {
                agentias = value;
            }
        }

        public List<string> Props
        {
            get
            {
                return props;
            }

            set
            {
                props = value;
            }
        }

        public int RandomFactor
        {
            get
            {
                return randomFactor;
            }

            set
            {
                randomFactor = value;
            }
        }

        public int TalentMax
        {
            get
            {
                return talentMax;
            }

            set
            {
                talentMax = value;
            }
        }

        public int MapId
        {
            get
            {
                return mapId;
            }

            set
            {
                mapId = value;
            }
        }

        public string DeviceID
        {
            get
            {
                return deviceID;
            }

            set
            {
                deviceID = value;
            }
        }

        public List<string> SdkRewardTypes
        {
            get
            {
                return sdkRewardTypes;
            }

            set
            {
                sdkRewardTypes = value;
            }
        }

        public List<string> SdkRewardNames
        {
            get
            {
                return sdkRewardNames;
            }

            set
            {
                sdkRewardNames = value;
            }
        }

        public List<string> SdkRewardValues
        {
            get
            {
                return sdkRewardValues;
            }

            set
            {
                sdkRewardValues = value;
            }
        }
        public int Code
        {
            get
            {
                return code;
            }

            set
            {
                code = value;
            }
        }

        #region 存储  获取数据
        /// <summary>
        /// Builds the save record key by key. Scalar values go in as they are and the string lists
        /// become JSON arrays; Name comes from the PrirorioData base.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("name", Name);
            // Writes the decoded total through Coin, not the mixed field, so the save holds the
            // decoded amount.
            dic.Add("coin", Coin);
            dic.Add("talent", Talent);
            dic.Add("talentMax", TalentMax);
            dic.Add("gointoHeroes", GointoHeroes);
            dic.Add("randomFactor", RandomFactor);
            dic.Add("agentias", Agentias);
            dic.Add("props", Props);
            dic.Add("chapterName", ChapterName);
            dic.Add("sectionLevel", SectionLevel);
            dic.Add("language", Language);
            dic.Add("difficulty", Difficulty);
            dic.Add("mapId", MapId);
            dic.Add("musicSize", MusicSize);
            dic.Add("musicSwitch", MusicSwitch);
            dic.Add("soundSize", SoundSize);
            dic.Add("soundSwitch", SoundSwitch);
            dic.Add("gameQuality",GameQuality);
            dic.Add("adCount", AdCount);
            dic.Add("adMaxCount", AdMaxCount);
            dic.Add("adIntervalTime",AdIntervalTime);
            dic.Add("addCoin", AddCoin);
            dic.Add("day", Day);
            dic.Add("deviceID", DeviceID);


            // A list left null is written as JSON null.
            return Json.Serialize(dic);
        }

        #endregion
    }
}
