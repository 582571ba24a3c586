/*
 * Checks player progress kept in PrirorioDic: saving to the encrypted file and reading it back
 * after a new boot from the same save folder, coin statistics, hero, equipment, skill and monster
 * figures, pause, the version files, statistics counters, lookups of missing keys and small
 * helpers. Most stored numbers are kept mixed, so the tests write them through FileControl.SetMix
 * and read them through FileControl.GetUnMix or MixControl.GetMix before comparing. Each test
 * boots first; the persistence tests write with SaveEncryptFile, and in one case also with
 * CoreSystem.Player.SavePlayerData, before calling TestBoot.Boot(save).
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CoreSystem;
using LuaFramework;
using PolyXXJSON;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Player progress (issue 4): each job runs on a booted game, as Lua and the battle call it.</summary>
    [Collection("Game")]
    public class ProgressTests
    {
        /// <summary>
        /// Mix and Plain wrap FileControl so that mixed fields can be set from plain numbers and
        /// read back as plain numbers; Plain(Mix(x)) is expected to give x.
        /// </summary>
        static int Mix(int value) { return FileControl.SetMix(value); }
        static int Plain(int mixed) { return FileControl.GetUnMix(mixed); }

        [Fact]
        public void ProgressSavedEncryptedComesBackAfterANewBoot()
        {
            string save = TestBoot.Boot();
            // A boot starts with 100 coins (see CoinChangeCountsGainAndSpending), so +50 must read
            // back as 150, with 50 counted as gained.
            PrirorioDic.player.ChangePlayerCoin(50);
            ((HeroData)PrirorioDic.GetData("hero", "hero1")).Level = Mix(2);
            ((ChapterData)PrirorioDic.GetData("chapter", "chapter2")).Unlock = Mix(1);
            ((TalentUnlockData)PrirorioDic.GetData("talentUnlock", "talent1")).LevelCurrent = Mix(2);
            ((EquipLevelData)PrirorioDic.GetData("equipLevel", "weapon10001")).Intensify = Mix(1);
            // Both the player data and the encrypted data file are written before the reboot,
            // which then reads hero, chapter, talent and equipment fields from that folder.
            CoreSystem.Player.SavePlayerData();
            PrirorioDic.SaveEncryptFile();

            TestBoot.Boot(save);

            Assert.Equal(150, PrirorioDic.player.Coin);
            Assert.Equal(50, PrirorioDic.GetStatisticsValue("coin", "gain"));
            Assert.Equal(2, Plain(((HeroData)PrirorioDic.GetData("hero", "hero1")).Level));
            Assert.Equal(1, Plain(((ChapterData)PrirorioDic.GetData("chapter", "chapter2")).Unlock));
            Assert.Equal(2, Plain(((TalentUnlockData)PrirorioDic.GetData("talentUnlock", "talent1")).LevelCurrent));
            Assert.Equal(1, Plain(((EquipLevelData)PrirorioDic.GetData("equipLevel", "weapon10001")).Intensify));
        }

        [Fact]
        public void OverwrittenSavedValueComesBackAfterANewBoot()
        {
            string save = TestBoot.Boot();
            // SaveInt writes a plain integer and SaveEncryptData takes its value as the string
            // "7"; after the reboot both must read back as numbers.
            PrirorioDic.SaveInt("coin", "gain", 40);
            PrirorioDic.SaveEncryptData("coin", "use", "7");
            PrirorioDic.SaveEncryptFile();

            TestBoot.Boot(save);

            Assert.Equal(40, PrirorioDic.GetStatisticsValue("coin", "gain"));
            Assert.Equal(7, PrirorioDic.GetStatisticsValue("coin", "use"));
            // Overwriting statistics must leave the player's name at "player".
            Assert.Equal("player", PrirorioDic.player.Name);
        }

        [Fact]
        public void CoinChangeCountsGainAndSpending()
        {
            TestBoot.Boot();
            PlayerData player = PrirorioDic.player;
            Assert.Equal(100, player.Coin);

            // From 100, +300 and -120 give 280; a gain is counted under "gain" and a spend, as a
            // positive amount, under "use".
            player.ChangePlayerCoin(300);
            player.ChangePlayerCoin(-120);

            Assert.Equal(280, player.Coin);
            Assert.Equal(300, PrirorioDic.GetStatisticsValue("coin", "gain"));
            Assert.Equal(120, PrirorioDic.GetStatisticsValue("coin", "use"));
        }

        [Fact]
        public void HeroFiguresForSlotOneFollowTheHeroLevel()
        {
            TestBoot.Boot();
            // Slot 1's figures follow hero1's level: as booted they are 120 hp and 12 damage, and
            // setting level 2 makes the next lookup give 140 hp, so each lookup reads the current
            // level.
            HeroUpgradeData row = PrirorioDic.GetHeroData(1);
            Assert.Equal(120, MixControl.GetMix(row.Hp));
            Assert.Equal(12, MixControl.GetMix(row.Damage));

            ((HeroData)PrirorioDic.GetData("hero", "hero1")).Level = Mix(2);
            Assert.Equal(140, MixControl.GetMix(PrirorioDic.GetHeroData(1).Hp));
        }

        [Fact]
        public void EquipmentTotalsIncludeTheShoes()
        {
            TestBoot.Boot();
            // shoe10001 is put in the commando's shoe slot and enhanced once, and
            // AtEquip.SetEquipLevelUnlock writes the item's Unlock field, read back below as 1.
            AtEquip.SetEquipName("commando", "shoe", "shoe10001");
            ((EquipLevelData)PrirorioDic.GetData("equipLevel", "shoe10001")).Intensify = Mix(1);
            AtEquip.SetEquipLevelUnlock("shoe10001", Mix(1));

            EquipInfo all = AtEquip.GetAllEquipInfo("commando");
            EquipInfo shoe = AtEquip.GetEquipInfo("commando", "shoe");

            // Here the commando's totals match the shoe alone: 8 hp in both.
            Assert.Equal(8, MixControl.GetMix(all.Hp));
            Assert.Equal(4, MixControl.GetMix(all.Damage));
            Assert.Equal(8, MixControl.GetMix(shoe.Hp));
            Assert.Equal(1, Plain(((EquipLevelData)PrirorioDic.GetData("equipLevel", "shoe10001")).Unlock));
            // WeaponPath gives the commando's equipped weapon data.
            Assert.Equal("weapon10001", AtEquip.WeaponPath("commando").Name);
            // The true argument gives the sniping weapon at 40 damage, and false the normal one at
            // 10.
            Assert.Equal(40, MixControl.GetMix(AtEquip.GetSniperWeaponData(true).Damage));
            Assert.Equal(10, MixControl.GetMix(AtEquip.GetSniperWeaponData(false).Damage));

            // The talent side sets the enhancement level that the stats read.
            TalentUnlock.SetEquipLevelUnlock("shoe10001", Mix(0));
            // With the talent side setting the level to mixed 0, the shoe's hp falls from 8 to 5.
            Assert.Equal(5, MixControl.GetMix(AtEquip.GetEquipInfo("commando", "shoe").Hp));
        }

        [Fact]
        public void SkillTimelineSavedOnADecimalCommaLocaleReadsBackOnADecimalPointOne()
        {
            TestBoot.Boot();
            // One colour unit and one pause unit with fractional values, which a decimal-comma
            // culture would print as 0,5 or 1,5.
            var data = new PerformData { unitList = { new ColorUnit { Color = new Color(0.5f, 1f, 0.25f), Percent = 0.75f, startTime = 0.2f }, new PauseUnit { PauseDuration = 1.5f, duration = 0.5f } } };
            string real = Application.dataPath;
            // SaveToXML and ReadFromXML use Application.dataPath + /Resources/skillData, so
            // pointing dataPath at a temp folder with that layout keeps the files of the data
            // folder unchanged.
            string temp = Directory.CreateTempSubdirectory("program-data").FullName;
            Directory.CreateDirectory(temp + "/Resources/skillData");
            CultureInfo culture = CultureInfo.CurrentCulture;
            var copy = new PerformData();
            try
            {
                Application.dataPath = temp;
                // Saving under de-DE and reading under en-US: the values below match only if the
                // numbers in the XML do not depend on the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                data.SaveToXML("comma");
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                copy.ReadFromXML("comma");
            }
            finally { Application.dataPath = real; CultureInfo.CurrentCulture = culture; }
            ColorUnit color = (ColorUnit)copy.unitList[0];
            Assert.Equal(new Color(0.5f, 1f, 0.25f), color.Color);
            Assert.Equal(0.75f, color.Percent);
            Assert.Equal(0.2f, color.startTime);
            Assert.Equal(1.5f, ((PauseUnit)copy.unitList[1]).PauseDuration);
            Assert.Equal(data.duration, copy.duration);
        }

        [Fact]
        public void SkillFiguresGrowWithTheSkillIntensify()
        {
            TestBoot.Boot();
            ((SkillLevelData)PrirorioDic.GetData("skillLevel", "skill6")).Intensify = Mix(2);
            // Only skill6's intensify is changed, so the figures below are the skill's invariant
            // data at intensify 2, compared to three decimals.
            SkillData skill = (SkillData)PrirorioDic.GetInvariantData("skill", "skill6");

            Assert.Equal(0.2f, MixControl.GetMix(skill.GetCurSkillMixAddValue(0)), 3);
            Assert.Equal(1.7f, MixControl.GetMix(skill.GetCurSkillMixValue(0, 0)), 3);
            Assert.Equal(18f, MixControl.GetMix(skill.GetGrowCD()), 3);
        }

        [Fact]
        public void MonsterFiguresScaleWithTheDifficulty()
        {
            TestBoot.Boot();
            MonsterData monster = (MonsterData)PrirorioDic.GetInvariantData("monster", "monster1");
            // At the booted difficulty monster1's hp for argument 2 is 80; at difficulty 3 it is
            // 120, half as much again, and its damage is 11.
            Assert.Equal(80, MixControl.GetMonsterHPMix(monster.Hp, monster, 2));

            PrirorioDic.player.Difficulty = 3;
            Assert.Equal(120, MixControl.GetMonsterHPMix(monster.Hp, monster, 2));
            Assert.Equal(11, MixControl.GetMonsterDamageMix(monster.Damage, monster, 2));
        }

        [Fact]
        public void PauseStopsAndRestartsTime()
        {
            TestBoot.Boot();
            // true pauses with timeScale 0, and false resumes at 1.
            PrirorioDic.TimeScale(true);
            Assert.Equal(0f, Time.timeScale);
            PrirorioDic.TimeScale(false);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void VersionInfoReadsTheDataFolder()
        {
            TestBoot.Boot();
            // The files are written with a trailing line break, which the properties must trim
            // away.
            File.WriteAllText(Util.DataPath + "ResVersion.txt", "1.2.3\r\n");
            File.WriteAllText(Util.DataPath + "PatchIndex.txt", "4\r\n");
            // Reset before reading keeps values read earlier from being returned, and Reset
            // afterwards keeps these test values out of later tests.
            VersionHelper.Reset();
            string resVersion = VersionHelper.ResVersion;
            string patchIndex = VersionHelper.PatchIndex;
            VersionHelper.Reset();

            Assert.Equal("1.2.3", resVersion);
            Assert.Equal("4", patchIndex);
            Assert.Equal(Application.version, VersionHelper.AppVersion);
            // In this environment the platform reads "unknown".
            Assert.Equal("unknown", VersionHelper.Platform);
        }

        [Fact]
        public void StatisticsCountersAddOverwriteAndStayMixed()
        {
            TestBoot.Boot();
            // AddStatisticsValue adds up (2 + 3 = 5) and SaveStatisticsValue overwrites, here
            // writing 9.
            PrirorioDic.AddStatisticsValue("kill", "monster1", 2);
            PrirorioDic.AddStatisticsValue("kill", "monster1", 3);
            PrirorioDic.SaveStatisticsValue("kill", "monster2", 9);

            Assert.Equal(5, PrirorioDic.GetStatisticsValue("kill", "monster1"));
            // GetAllStatisticsValue lists mixed values, monster1's before monster2's; an unknown
            // category gives a single mixed 0, while an unknown key gives a plain 0.
            Assert.Equal(new List<int> { Mix(5), Mix(9) }, PrirorioDic.GetAllStatisticsValue("kill"));
            Assert.Equal(new List<int> { Mix(0) }, PrirorioDic.GetAllStatisticsValue("none"));
            Assert.Equal(0, PrirorioDic.GetStatisticsValue("kill", "monster3"));
        }

        [Fact]
        public void LookupsOfAMissingKeyLogAndGiveNull()
        {
            TestBoot.Boot();
            // A missing sub-key and a missing main key each return null and log their own message,
            // and the invariant lookups also return null.
            Assert.Null(PrirorioDic.GetData("hero", "hero9"));
            Assert.True(TestBoot.Logged("没有这个子键  hero9"));
            Assert.Null(PrirorioDic.GetData("nothing", "hero1"));
            Assert.True(TestBoot.Logged("没有这个主键 nothing"));
            Assert.Null(PrirorioDic.GetInvariantData("monster", "monster9"));
            Assert.Null(PrirorioDic.GetInvariantData("nothing", "monster1"));
            // Both the hero and the monster tables hold four entries.
            Assert.Equal(4, PrirorioDic.GetAllData("hero").Length);
            Assert.Equal(4, PrirorioDic.GetAllInvariantDataData("monster").Length);

            List<string> names = new List<string> { "a" };
            // The List extension Get returns the type's default for an index past the end (null
            // for strings, 0 for ints), and Set past the end logs a message.
            Assert.Null(names.Get(1));
            names.Set(1, "b");
            Assert.True(TestBoot.Logged("超出范围"));
            Assert.Equal(0, new List<int> { 5 }.Get(3));
        }

        [Fact]
        public void HelpersParseVectorsTurnAndCarryJson()
        {
            TestBoot.Boot();
            // Vec3Parse takes the parenthesised form, while ToVector3 takes bare comma-separated
            // numbers.
            Assert.Equal(new Vector3(1.5f, 0, -2), CommonTool.Vec3Parse("(1.5,0,-2)"));
            Assert.Equal(new Vector3(1, 2, 3), "1,2,3".ToVector3());

            GameObject parent = new GameObject("parent");
            GameObject child = new GameObject("child");
            child.transform.SetParent(parent.transform);
            // SetLayers also sets the layer of children.
            CommonTool.SetLayers(parent.transform, 8);
            Assert.Equal(8, child.layer);

            parent.transform.position = new Vector3(0, 1, 0);
            // The target is 4 up and 10 ahead, yet the resulting forward has no y component, so
            // LookAtExtension turns only around the vertical axis.
            parent.transform.LookAtExtension(new Vector3(0, 5, 10));
            Assert.Equal(0f, parent.transform.forward.y, 3);
            Assert.Equal(1f, parent.transform.forward.z, 3);

            // The point keeps the centre's height of 2 and, for radius 3, lies between 1 and 3
            // from the centre.
            Vector3 pos = CommonTool.GetRandomPos(new Vector3(0, 2, 0), 3);
            float distance = Vector3.Distance(new Vector3(0, 2, 0), pos);
            Assert.Equal(2f, pos.y, 3);
            Assert.InRange(distance, 1f, 3f);

            // JSON arrays become ArrayList, arrayListFromJson on a JSON object gives null, and
            // toJson writes a dictionary as a JSON object.
            Hashtable table = "{\"a\":1,\"b\":[1,2]}".hashtableFromJson();
            Assert.IsType<ArrayList>(table["b"]);
            Assert.Null("{\"a\":1}".arrayListFromJson());
            Assert.Equal("{\"k\":\"v\"}", new Dictionary<string, string> { { "k", "v" } }.toJson());
        }
    }
}
