/*
 * Keeps one player's saved settings and progress flags: alien unlocks, boosters, one-time free
 * gold rewards, tutorial completion, a pause timestamp, fp timers and a few on-only flags. It
 * stores them all as one string under the current player's key in PlayerSaveSystem. init reads
 * that string as version, data and hash joined by '|'. It routes versions 1 to 6 through a
 * matching legacy parser and version 7 through processSettingString, falls back to resetSetting
 * when the data is missing, unknown or rejected, and then calls Save. Each setter changes a field
 * and raises m_isAnythingChange, the only thing Save checks before it rebuilds the string with
 * getSettingString and an MD5 of the data part. Call init before using anything that touches the
 * alien lock list or the item tutorial dictionary, because both stay null until init, resetSetting
 * or a parser fills them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each saved field must agree in three places: resetSetting gives its default, getSettingString
/// writes it at a fixed ';' position, and processSettingString reads it back from that same
/// position. Each legacy processSettingString_N also reads the field or gives it a default, so
/// adding a field means touching all of these.
/// </summary>
public class PlayerSetting
{
    //save data
    //-------------------
    //version   - int
    //alien values - m_Unlock

    //versioning
    //------start written
    //version
    //------------------------
    //original varible of version 1
    //------end version 1
    //------start version 2

    protected int m_version;
    /// <summary>
    /// Change flag that is not saved itself. Save writes only while it is true. Setters,
    /// resetSetting and legacy upgrades raise it. init clears it only after a successful version 7
    /// load, so loading current data unchanged does not rewrite storage. Nothing here sets it back
    /// to false after Save writes.
    /// </summary>
    protected bool m_isAnythingChange;

    //alien lock
    protected List<alienLockStruct> m_alienLocks;

    //energy booster flag
    protected bool m_energyBooster;

    //gold booster flag
    protected bool m_goldBooster;

    //free points
    protected bool m_freeGoldFB;
    /// <summary>
    /// Unlike the Facebook, Twitter and Youtube flags, setting this one through set5StarGoldGive
    /// grants no gold in this class.
    /// </summary>
    protected bool m_freeGold5Star;
    protected bool m_freeGoldTwitter;
    protected bool m_freeGoldYoutube;

    //tutorials
    protected bool m_basicTutorialRun;
    /// <summary>
    /// Every tutorial flag starts false in resetSetting and only turns true through its setter.
    /// Apart from a reset or a load, no method sets one back to false.
    /// </summary>
    protected bool m_energy1TutorialRun;
    protected bool m_energy2TutorialRun;
    protected bool m_warpFillTutorialRun;
    protected bool m_warpTutorialRun;
    protected bool m_naughtyBotsTutorialRun;
    protected bool m_powerUpIntroTutorialRun;
    protected bool m_powerUpUsed1TutorialRun;
    protected bool m_powerUpUsed2TutorialRun;
    /// <summary>
    /// Per-item intro tutorial flags keyed by ItemID. resetSetting seeds four IDs, and loading
    /// rebuilds the dictionary from the saved 'ID:Bool' pairs. Only IDs present as keys can later
    /// be marked done, and any other ID reads as not done.
    /// </summary>
    protected Dictionary<ItemID, bool> m_powerItemsTutorialRun;

    /// <summary>
    /// Raised by one per incrementRate5StarPopCount call. It is saved at field 17 of the current
    /// layout and read from field 19 of version 2 to 6 data. Version 1 data starts it at 0.
    /// </summary>
    protected int m_rate5StarSysPopCount;

    //pause tick to count time
    protected long m_pauseTick;

    //fp stuffs
    protected long m_fpEntryTimer;
    /// <summary>
    /// The three fp flags sit at fields 20 to 22 of the current layout, right after the fp entry
    /// timer at field 19. Their setters only ever turn them on.
    /// </summary>
    protected bool m_fpIntroRun;
    protected bool m_fpActivatedRun;
    protected bool m_fpPowerUpsIntroRun;

    //------end version2
    //------start version 3
    //Super Gravity Power Up
    protected bool m_magnetPower;
    //magnet tutorials
    protected bool m_magnetTutorialRun;
    //------end version 3
    //------start version 4
    protected bool m_isAdFreeVersion;
    //------end version 4
    //------start version 5
    protected bool m_isHiveBoostRolled;

    /// <summary>
    /// Leaves every field at its language default, with null list and dictionary. init must run
    /// before the object is used.
    /// </summary>
    public PlayerSetting()
    {
    }

    //init player setting from device
    public void init()
    {
        // Reads the whole saved record under the current player's name plus '_hSU', the same key
        // Save writes. A missing key returns the empty-string default given here, and the check
        // below treats that as a first launch.
        string strSetting = PlayerSaveSystem.getInstance().getStringData(PlayerSystem.CurrentPlayer + "_hSU", string.Empty);

        LogUtil.Log("Load Player Setting Data: " + strSetting);

        //new setting so create default one
        if (strSetting != string.Empty)
        {
            // Save joins the version, the data and the MD5 of the data with '|', and the data
            // itself only uses ';', ',' and ':' as separators. So a record written by Save splits
            // into exactly three parts. For example, '7|ALIEN_04:False,...;False;...|' followed by
            // the hash gives vals[0] = '7'.
            string[] vals = strSetting.Split('|');//index 0 is version
            //                                      index 1 is the data value
            //                                      index 2 is the data hash val
            //vals count should be 3

            //check the version here
            m_version = int.Parse(vals[0]);

            // The version part is parsed before this switch and outside any try, so a non-integer
            // version throws out of init. Versions 1 to 6 are older layouts. Each one is checked
            // against its stored MD5 and parsed by its own processSettingString_N. It is then
            // marked as version 7 and changed, so the Save at the end rewrites it in the current
            // layout. A hash mismatch or a parser failure resets to defaults instead.
            switch (m_version)
            {
                case 1:
                    // Util.verifyMd5Hash compares the data part with the hash stored beside it.
                    // When they do not match, the record is discarded and the defaults take its
                    // place.
                    if (Util.verifyMd5Hash(vals[1], vals[2]))//hash md5 check before load into rest of the data
                    {
                        if (processSettingString_1(vals[1]))
                        {
                            // Raising the flag after a successful upgrade is what makes the
                            // closing Save rewrite the record as version 7. Without it the old
                            // layout would stay stored and be upgraded again on every launch.
                            m_isAnythingChange = true;
                            m_version = 7;
                        }
                        else resetSetting();
                    }
                    else
                    {
                        // The reset that follows raises the change flag, so the closing Save
                        // replaces the rejected record with defaults.
                        Debug.LogError("Player Setting Data founded changed!");
                        resetSetting();
                    }
                    break;
                // Version 2 data adds the rate popup count at index 19 and moves the pause tick
                // one place later, to 20.
                case 2:
                    if (Util.verifyMd5Hash(vals[1], vals[2]))//hash md5 check before load into rest of the data
                    {
                        if (processSettingString_2(vals[1]))
                        {
                            m_isAnythingChange = true;
                            m_version = 7;
                        }
                        else resetSetting();
                    }
                    else
                    {
                        Debug.LogError("Player Setting Data founded changed!");
                        resetSetting();
                    }
                    break;
                // Version 3 data adds the fp entry timer and three fp flags after the pause tick.
                case 3:
                    if (Util.verifyMd5Hash(vals[1], vals[2]))//hash md5 check before load into rest of the data
                    {
                        if (processSettingString_3(vals[1]))
                        {
                            m_isAnythingChange = true;
                            m_version = 7;
                        }
                        else resetSetting();
                    }
                    else
                    {
                        Debug.LogError("Player Setting Data founded changed!");
                        resetSetting();
                    }
                    break;
                // Version 4 data adds the magnet power and magnet tutorial flags.
                case 4:
                    if (Util.verifyMd5Hash(vals[1], vals[2]))//hash md5 check before load into rest of the data
                    {
                        if (processSettingString_4(vals[1]))
                        {
                            m_isAnythingChange = true;
                            m_version = 7;
                        }
                        else resetSetting();
                    }
                    else
                    {
                        Debug.LogError("Player Setting Data founded changed!");
                        resetSetting();
                    }
                    break;
                // Version 5 data adds the ad-free flag.
                case 5:
                    if (Util.verifyMd5Hash(vals[1], vals[2]))//hash md5 check before load into rest of the data
                    {
                        if (processSettingString_5(vals[1]))
                        {
                            m_isAnythingChange = true;
                            m_version = 7;
                        }
                        else resetSetting();
                    }
                    else
                    {
                        Debug.LogError("Player Setting Data founded changed!");
                        resetSetting();
                    }
                    break;
                // Version 6 data is read with the same field positions as version 5.
                case 6:
                    if (Util.verifyMd5Hash(vals[1], vals[2]))//hash md5 check before load into rest of the data
                    {
                        if (processSettingString_6(vals[1]))
                        {
                            m_isAnythingChange = true;
                            m_version = 7;
                        }
                        else resetSetting();
                    }
                    else
                    {
                        Debug.LogError("Player Setting Data founded changed!");
                        resetSetting();
                    }
                    break;
                // Current layout. processSettingString skips single bad fields rather than
                // failing, and on success the flag is cleared so the closing Save writes nothing.
                // If it returns false, resetSetting raises the flag and the defaults are written.
                case 7:
                    if (processSettingString(vals[1]))
                    {
                        m_isAnythingChange = false;
                    }
                    else resetSetting();
                    break;
                // Any other version number, including anything above 7 or below 1, starts over
                // with defaults.
                default: resetSetting(); break;
            }
        }
        else
        {
            //first time load - load default
            resetSetting();
        }

        // Runs on every path through init. It writes only when the flag is set, which here means
        // after a reset or a legacy upgrade.
        Save();
    }

    //save player setting to device
    public void Save()
    {
        // Skips the write when nothing has changed. The flag is not cleared afterwards, so once it
        // is set, every later Save call writes again.
        if (!m_isAnythingChange)
            return;

        // The MD5 covers only this data part, not the version prefix. init's legacy branches
        // verify against the same part, vals[1].
        string strSetting = getSettingString();

        // For example, version 7 with data D is stored as '7|' + D + '|' + MD5 of D, which are the
        // three parts init splits on '|'.
        string totalString = m_version.ToString() + "|";
        totalString += strSetting + "|";
        totalString += Util.getMd5Hash(strSetting);

        // Same key init reads, so this overwrites the player's previous record.
        PlayerSaveSystem.getInstance().setStringData(PlayerSystem.CurrentPlayer + "_hSU", totalString);
    }

    //reset the player setting to device
    public void resetSetting()
    {
        //save the system version
        m_version = 7;

        //alien lock version 1
        m_alienLocks = new List<alienLockStruct>();

        // Seeds five lock entries, ALIEN_04 through ALIEN_08, each created without setting
        // m_Unlock, so isThisAlienTypeUnlock reports them as the struct's default. A cell type
        // outside this list always reports locked.
        alienLockStruct alLock1 = new alienLockStruct();
        alLock1.m_cellType = TileScript.CELL_TYPE.ALIEN_04;
        m_alienLocks.Add(alLock1);

        alienLockStruct alLock2 = new alienLockStruct();
        alLock2.m_cellType = TileScript.CELL_TYPE.ALIEN_05;
        m_alienLocks.Add(alLock2);

        alienLockStruct alLock3 = new alienLockStruct();
        alLock3.m_cellType = TileScript.CELL_TYPE.ALIEN_06;
        m_alienLocks.Add(alLock3);

        alienLockStruct alLock4 = new alienLockStruct();
        alLock4.m_cellType = TileScript.CELL_TYPE.ALIEN_07;
        m_alienLocks.Add(alLock4);

        alienLockStruct alLock5 = new alienLockStruct();
        alLock5.m_cellType = TileScript.CELL_TYPE.ALIEN_08;
        m_alienLocks.Add(alLock5);

        // Boosters and free gold rewards all start off, so a reset profile can be granted each
        // free gold reward again through its setter.
        m_energyBooster = false;
        m_goldBooster = false;

        m_freeGoldFB = false;
        m_freeGold5Star = false;
        m_freeGoldTwitter = false;
        m_freeGoldYoutube = false;

        m_basicTutorialRun = false;
        m_energy1TutorialRun = false;
        m_energy2TutorialRun = false;
        m_warpFillTutorialRun = false;
        m_warpTutorialRun = false;
        m_naughtyBotsTutorialRun = false;
        m_powerUpIntroTutorialRun = false;
        m_powerUpUsed1TutorialRun = false;
        m_powerUpUsed2TutorialRun = false;
        // A fresh dictionary seeded with SHUFFLE, K_BUG, G_PLANT and CONVERTER. Only these four
        // IDs can later be marked done by setPowerUpItemIntroTutorialDone.
        m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
        m_powerItemsTutorialRun.Add(ItemID.SHUFFLE, false);
        m_powerItemsTutorialRun.Add(ItemID.K_BUG, false);
        m_powerItemsTutorialRun.Add(ItemID.G_PLANT, false);
        m_powerItemsTutorialRun.Add(ItemID.CONVERTER, false);

        // Raised so that the Save after a reset writes these defaults, replacing data that was
        // missing, unknown or rejected.
        m_isAnythingChange = true;

        m_rate5StarSysPopCount = 0;

        // 0 is the same value setPauseToZero stores.
        m_pauseTick = 0;

        //fp stuffs
        m_fpEntryTimer = DateTime.UtcNow.Ticks;
        // The fp entry timer was just set to the current UTC ticks, so a fresh profile starts that
        // timer at reset time rather than at 0.
        m_fpIntroRun = false;
        m_fpActivatedRun = false;
        m_fpPowerUpsIntroRun = false;
        //------end version2

        //magnet power
        m_magnetPower = false;
        //magnet tutorials
        m_magnetTutorialRun = false;
        // The magnet, ad-free and hive boost setters can only turn their flags on, so a reset is
        // the only path here that sets them back to false.
        m_isAdFreeVersion = false;

        m_isHiveBoostRolled = false;
    }

    //more stream lined version of load and save should produce version
    //please do make sure that the versioning is working if any changes are made here
    protected bool processSettingString(string _input)
    {
        // The outer try catches failures outside the per-field blocks, mainly a record with fewer
        // than 17 ';' fields, where indexing strSplits[16] fails. Returning false makes init
        // reset.
        try
        {

            // Positions must match getSettingString exactly: 0 alien locks, 1 and 2 boosters, 3 to
            // 6 free gold, 7 to 15 tutorials, 16 item tutorials, 17 popup count, 18 pause tick, 19
            // fp timer, 20 to 22 fp flags, 23 and 24 magnet, 25 ad-free, 26 hive boost.
            string[] strSplits = _input.Split(';');

            //alien types and lock
            string[] lockVals = strSplits[0].Split(',');
            // Rebuilt from scratch, and a bad 'Type:Bool' entry is dropped on its own. An empty
            // field 0 splits into one empty entry whose Enum.Parse fails, which leaves an empty
            // list. Duplicate cell types are kept, and lookups find only the first.
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                try
                {
                    // For example, 'ALIEN_05:True' splits into the enum name and 'True'. An entry
                    // without ':' has no splits[1], and the throw is logged by the catch below.
                    string[] splits = lockVals[i].Split(':');

                    alienLockStruct tempStruct = new alienLockStruct();
                    tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                    tempStruct.m_Unlock = bool.Parse(splits[1]);

                    m_alienLocks.Add(tempStruct);
                }
                catch
                {
                    Debug.LogError("Alien Lock Corrupted, throwing away : " + lockVals[i]);
                }
            }

            //energy booster
            try
            {
                // From here each field has its own try. A missing or malformed field is logged and
                // keeps the value it held before this call, so a short record still loads whatever
                // fields it does have.
                m_energyBooster = bool.Parse(strSplits[1]);
            }
            catch
            {
                Debug.LogError("EnergyBooster Corrupted:");
            }

            //gold booster
            try
            {
                m_goldBooster = bool.Parse(strSplits[2]);
            }
            catch
            {
                Debug.LogError("m_goldBooster Corrupted:");
            }

            //free gold FB
            try
            {
                m_freeGoldFB = bool.Parse(strSplits[3]);
            }
            catch
            {
                Debug.LogError("m_freeGoldFB Corrupted:");
            }

            //free gold 5Star
            try
            {
                m_freeGold5Star = bool.Parse(strSplits[4]);
            }
            catch
            {
                Debug.LogError("m_freeGold5Star Corrupted:");
            }

            //free gold Twitter
            try
            {
                m_freeGoldTwitter = bool.Parse(strSplits[5]);
            }
            catch
            {
                Debug.LogError("m_freeGoldTwitter Corrupted:");
            }

            //free gold Youtube
            try
            {
                m_freeGoldYoutube = bool.Parse(strSplits[6]);
            }
            catch
            {
                Debug.LogError("m_freeGoldYoutube Corrupted:");
            }

            //tutorial
            try
            {
                m_basicTutorialRun = bool.Parse(strSplits[7]);
            }
            catch
            {
                Debug.LogError("m_basicTutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_energy1TutorialRun = bool.Parse(strSplits[8]);
            }
            catch
            {
                Debug.LogError("m_energy1TutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_energy2TutorialRun = bool.Parse(strSplits[9]);
            }
            catch
            {
                Debug.LogError("m_energy2TutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_warpFillTutorialRun = bool.Parse(strSplits[10]);
            }
            catch
            {
                Debug.LogError("m_warpFillTutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_warpTutorialRun = bool.Parse(strSplits[11]);
            }
            catch
            {
                Debug.LogError("m_warpTutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_naughtyBotsTutorialRun = bool.Parse(strSplits[12]);
            }
            catch
            {
                Debug.LogError("m_naughtyBotsTutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_powerUpIntroTutorialRun = bool.Parse(strSplits[13]);
            }
            catch
            {
                Debug.LogError("m_powerUpIntroTutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_powerUpUsed1TutorialRun = bool.Parse(strSplits[14]);
            }
            catch
            {
                Debug.LogError("m_powerUpUsed1TutorialRun Corrupted:");
            }

            //tutorial
            try
            {
                m_powerUpUsed2TutorialRun = bool.Parse(strSplits[15]);
            }
            catch
            {
                Debug.LogError("m_powerUpUsed2TutorialRun Corrupted:");
            }

            //powerItinuse tutorial run
            string[] itemsInUseTutorialVal = strSplits[16].Split(',');
            // Rebuilt only from the saved pairs, so an ID seeded by resetSetting but missing from
            // the record is absent afterwards and reads as not done. A repeated ID makes Add
            // throw, and that pair is logged and skipped.
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                try
                {
                    string[] splits = itemsInUseTutorialVal[i].Split(':');
                    m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
                }
                catch
                {
                    Debug.LogError("Corrupted Throw PowerItem Tutorial Runs: " + itemsInUseTutorialVal[i]);
                }
            }

            try
            {
                m_rate5StarSysPopCount = int.Parse(strSplits[17]);
            }
            catch
            {
                Debug.LogError("m_rate5StarSysPopCount Corrupted!");
            }

            try
            {
                m_pauseTick = long.Parse(strSplits[18]);
            }
            catch
            {
                Debug.LogError("m_pauseTick Corrupted!");
                // A bad pause tick becomes the current UTC ticks via setPauseTick, which also
                // raises the change flag, rather than keeping the old value.
                setPauseTick();
            }

            try
            {
                m_fpEntryTimer = long.Parse(strSplits[19]);
            }
            catch
            {
                Debug.LogError("m_fpEntryTimer Corrupted!");
                // A bad fp timer falls back to the current UTC ticks, the same start value
                // resetSetting uses.
                m_fpEntryTimer = DateTime.UtcNow.Ticks;
            }

            try
            {
                m_fpIntroRun = bool.Parse(strSplits[20]);
            }
            catch
            {
                Debug.LogError("m_fpIntroRun Corrupted!");
            }

            try
            {
                m_fpActivatedRun = bool.Parse(strSplits[21]);
            }
            catch
            {
                Debug.LogError("m_fpActivatedRun Corrupted!");
            }

            try
            {
                m_fpPowerUpsIntroRun = bool.Parse(strSplits[22]);
            }
            catch
            {
                Debug.LogError("m_fpPowerUpsIntroRun Corrupted!");
            }

            try
            {
                m_magnetPower = bool.Parse(strSplits[23]);
            }
            catch
            {
                Debug.LogError("m_magnetPower Corrupted!");
            }


            try
            {
                m_magnetTutorialRun = bool.Parse(strSplits[24]);
            }
            catch
            {
                Debug.LogError("m_magnetTutorialRun Corrupted!");
            }

            try
            {
                m_isAdFreeVersion = bool.Parse(strSplits[25]);
            }
            catch
            {
                Debug.LogError("m_isAdFreeVersion Corrupted!");
                // This field alone is forced to false on failure instead of keeping its earlier
                // value.
                m_isAdFreeVersion = false;
            }

            try
            {
                // Last field. getSettingString writes it with no trailing ';', so a current record
                // splits into exactly 27 parts.
                m_isHiveBoostRolled = bool.Parse(strSplits[26]);
            }
            catch
            {
                Debug.LogError("m_isHiveBoostRolled Corrupted!");
            }

            // Reaching here means the record had at least 17 fields. Any single bad value has
            // already been logged and handled.
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }

    #region version processor

    /// <summary>
    /// Builds the ';'-separated data part in the fixed order processSettingString reads. Booleans
    /// use bool.ToString, which gives 'True' or 'False' for bool.Parse to read back. After
    /// resetSetting the string starts
    /// 'ALIEN_04:False,ALIEN_05:False,ALIEN_06:False,ALIEN_07:False,ALIEN_08:False;False;False;'.
    /// Then come the free gold and tutorial flags, the item pairs, '0;0;' for popup count and pause
    /// tick, the fp timer ticks and the remaining flags.
    /// </summary>
    protected string getSettingString()
    {
        string outputStr = string.Empty;

        //--version 1--
        //alien lock
        for (int i = 0; i < m_alienLocks.Count; i++)
        {
            // Writes the enum name, not its number, so reading an older record depends on those
            // enum names still existing.
            outputStr += m_alienLocks[i].m_cellType.ToString() + ":" + m_alienLocks[i].m_Unlock.ToString();

            // A comma goes only between entries, never after the last one. An empty list leaves
            // field 0 empty.
            if (i < (m_alienLocks.Count - 1))
                outputStr += ",";
        }
        outputStr += ";";

        //energy booster        
        outputStr += m_energyBooster.ToString() + ";";

        //gold booster
        outputStr += m_goldBooster.ToString() + ";";

        //free gold boosters
        outputStr += m_freeGoldFB.ToString() + ";";
        outputStr += m_freeGold5Star.ToString() + ";";
        outputStr += m_freeGoldTwitter.ToString() + ";";
        outputStr += m_freeGoldYoutube.ToString() + ";";

        //tutorial
        outputStr += m_basicTutorialRun.ToString() + ";";
        outputStr += m_energy1TutorialRun.ToString() + ";";
        outputStr += m_energy2TutorialRun.ToString() + ";";
        outputStr += m_warpFillTutorialRun.ToString() + ";";
        outputStr += m_warpTutorialRun.ToString() + ";";
        outputStr += m_naughtyBotsTutorialRun.ToString() + ";";

        outputStr += m_powerUpIntroTutorialRun.ToString() + ";";
        outputStr += m_powerUpUsed1TutorialRun.ToString() + ";";
        outputStr += m_powerUpUsed2TutorialRun.ToString() + ";";

        // Dictionary iteration order sets the pair order. The reader does not rely on it, because
        // each pair names its own ID.
        int counter = 0;
        foreach (KeyValuePair<ItemID, bool> pair in m_powerItemsTutorialRun)
        {
            outputStr += pair.Key.ToString() + ":" + pair.Value.ToString();
            if (counter < (m_powerItemsTutorialRun.Count - 1))
                outputStr += ",";

            counter++;
        }
        // Closes field 16, so the popup count that follows lands at index 17.
        outputStr += ";";
        //--version 2--
        outputStr += m_rate5StarSysPopCount.ToString() + ";";

        // Tick values are written as plain 64-bit integers, and long.Parse reads them back.
        outputStr += m_pauseTick.ToString() + ";";

        outputStr += m_fpEntryTimer.ToString() + ";";
        outputStr += m_fpIntroRun.ToString() + ";";
        outputStr += m_fpActivatedRun.ToString() + ";";
        outputStr += m_fpPowerUpsIntroRun.ToString() + ";";
        //--version 3--
        outputStr += m_magnetPower.ToString() + ";";

        outputStr += m_magnetTutorialRun.ToString() + ";";
        //--version 4--
        outputStr += m_isAdFreeVersion.ToString() + ";";
        //--version 5--
        outputStr += m_isHiveBoostRolled.ToString();

        // The last field has no separator after it, so splitting this string on ';' gives indices
        // 0 to 26.
        return outputStr;
    }

    #endregion

    //search alien type with cell type
    protected int findUnlockAlienIndex(TileScript.CELL_TYPE _tileType)
    {
        // List.FindIndex returns the index of the first entry with this cell type, or -1 when none
        // matches.
        return m_alienLocks.FindIndex(delegate(alienLockStruct ni)
        {
            return (ni.m_cellType == _tileType);
        });
    }

    public bool isEnergyBoosterOn()
    {
        return m_energyBooster;
    }

    /// <summary>
    /// Raises the change flag on every call, even when the booster is already on.
    /// </summary>
    public void turnOnEnergyBooster()
    {
        m_energyBooster = true;
        m_isAnythingChange = true;
    }

    /// <summary>
    /// Raises the change flag even when the value does not change, so the next Save writes.
    /// </summary>
    public void setEnergyBooster(bool _onOff)
    {
        m_energyBooster = _onOff;
        m_isAnythingChange = true;
    }

    public bool isGoldBoosterOn()
    {
        return m_goldBooster;
    }

    public void turnOnGoldBooster()
    {
        m_goldBooster = true;
        m_isAnythingChange = true;
    }

    public void setGoldBooster(bool _onOff)
    {
        m_goldBooster = _onOff;
        m_isAnythingChange = true;
    }

    public bool isThisAlienTypeUnlock(TileScript.CELL_TYPE _tileType)
    {
        int index = findUnlockAlienIndex(_tileType);
        // A cell type that has no entry in the list counts as locked.
        if (index != -1)
            return m_alienLocks[index].m_Unlock;
        else
            return false;
    }

    /// <summary>
    /// Unlocks every entry whose cell type compares at or below the given one, not just the
    /// matching entry. For example, passing ALIEN_06 unlocks each listed type whose enum value is
    /// less than or equal to ALIEN_06's. The change flag is raised only if some entry actually goes
    /// from locked to unlocked.
    /// </summary>
    public void setAlienTypeUnlock(TileScript.CELL_TYPE _tileType)
    {
        for (int i = 0; i < m_alienLocks.Count; i++)
        {
            if (m_alienLocks[i].m_cellType <= _tileType)
            {
                if (m_alienLocks[i].m_Unlock == false)
                {
                    // The entry is copied into a local, updated and stored back at index i, so the
                    // change lands in the list itself.
                    alienLockStruct temp = m_alienLocks[i];
                    temp.m_Unlock = true;
                    m_alienLocks[i] = temp;
                    m_isAnythingChange = true;
                }
            }
        }
    }

    public bool isFacebookGoldGive()
    {
        return m_freeGoldFB;
    }

    /// <summary>
    /// Sets the flag and grants 500 GOLD, plus the same 500 toward the COLLECT_GOLD achievement.
    /// The flag is not tested first, so each call grants again. isFacebookGoldGive is what reports
    /// whether it was already given.
    /// </summary>
    public void setFacebookGoldGive()
    {
        m_freeGoldFB = true;
        PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 500);
        PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, 500);
        m_isAnythingChange = true;
    }

    public bool is5StarGoldGive()
    {
        return m_freeGold5Star;
    }

    /// <summary>
    /// Only marks the 5-star reward as given. It adds no gold or achievement progress here, unlike
    /// the other three free-gold setters.
    /// </summary>
    public void set5StarGoldGive()
    {
        m_freeGold5Star = true;
        m_isAnythingChange = true;
    }

    public bool isTwitterGoldGive()
    {
        return m_freeGoldTwitter;
    }

    /// <summary>
    /// Same grant as setFacebookGoldGive: 500 GOLD and 500 toward COLLECT_GOLD, with no check of
    /// m_freeGoldTwitter before granting.
    /// </summary>
    public void setTwitterGoldGive()
    {
        m_freeGoldTwitter = true;
        PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 500);
        PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, 500);

        m_isAnythingChange = true;
    }

    public bool isYoutubeGoldGive()
    {
        return m_freeGoldYoutube;
    }

    /// <summary>
    /// Same grant again for Youtube: 500 GOLD and 500 toward COLLECT_GOLD on every call.
    /// </summary>
    public void setYoutubeGoldGive()
    {
        m_freeGoldYoutube = true;
        PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 500);
        PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, 500);
        m_isAnythingChange = true;
    }

    public bool isBasicTutorialDone
    {
        get
        {
            return m_basicTutorialRun;
        }
    }

    /// <summary>
    /// Besides saving the flag, sends a tutorial-complete analytics event through GAAgent on every
    /// call, not only the first one.
    /// </summary>
    public void setBasicTutorialDone()
    {
        m_basicTutorialRun = true;
        m_isAnythingChange = true;

        //ga record tutorial completion
        GAAgent.Instance.sendEvent("HiveMode_InGame", "Tutorial", "Basic", 1);
    }

    public bool isEnergy1TutorialDone
    {
        get
        {
            return m_energy1TutorialRun;
        }
    }

    public void setEnergy1TutorialDone()
    {
        m_energy1TutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isEnergy2TutorialDone
    {
        get
        {
            return m_energy2TutorialRun;
        }
    }

    public void setEnergy2TutorialDone()
    {
        m_energy2TutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isWarpFillTutorialDone
    {
        get
        {
            return m_warpFillTutorialRun;
        }
    }

    public void setWarpFillTutorialDone()
    {
        m_warpFillTutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isWarpTutorialDone
    {
        get
        {
            return m_warpTutorialRun;
        }
    }

    public void setWarpTutorialDone()
    {
        m_warpTutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isNaughtyBotsTutorialDone
    {
        get
        {
            return m_naughtyBotsTutorialRun;
        }
    }

    public void setNaughtyBotsTutorialDone()
    {
        m_naughtyBotsTutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isPowerUpIntroTutorialDone
    {
        get
        {
            return m_powerUpIntroTutorialRun;
        }
    }

    public void setPowerUpIntroTutorialDone()
    {
        m_powerUpIntroTutorialRun = true;
        m_isAnythingChange = true;
    }

    /// <summary>
    /// An ID that is not a key returns false, the same as a key stored as not done.
    /// </summary>
    public bool isItemIDIntroTutorialDone(ItemID _id)
    {
        bool isTheResult = false;
        if (m_powerItemsTutorialRun.TryGetValue(_id, out isTheResult))
            return isTheResult;
        else
            return false;
    }

    /// <summary>
    /// Only IDs already in the dictionary can be marked done. Any other ID is ignored without
    /// raising the change flag, and it is logged only when running in the macOS editor.
    /// </summary>
    public void setPowerUpItemIntroTutorialDone(ItemID _id)
    {
        if (m_powerItemsTutorialRun.ContainsKey(_id))
        {
            m_powerItemsTutorialRun[_id] = true;
            m_isAnythingChange = true;
        }
        else
        {
            if (Application.platform == RuntimePlatform.OSXEditor)
                Debug.LogError("Item ID not recognized for tutorial!: " + _id.ToString());
        }
    }

    public bool isPowerUpUsed1TutorialDone
    {
        get
        {
            return m_powerUpUsed1TutorialRun;
        }
    }

    public void setPowerUpUsed1TutorialDone()
    {
        m_powerUpUsed1TutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isPowerUpUsed2TutorialDone
    {
        get
        {
            return m_powerUpUsed2TutorialRun;
        }
    }

    public void setPowerUpUsed2TutorialDone()
    {
        m_powerUpUsed2TutorialRun = true;
        m_isAnythingChange = true;
    }

    /// <summary>
    /// Stores the current UTC time in ticks, 100-nanosecond units, and raises the change flag so
    /// the value survives the next Save.
    /// </summary>
    public void setPauseTick()
    {
        m_pauseTick = DateTime.UtcNow.Ticks;
        m_isAnythingChange = true;
    }

    public long PauseTick
    {
        get
        {
            return m_pauseTick;
        }
    }

    public void setPauseToZero()
    {
        m_pauseTick = 0;
        m_isAnythingChange = true;
    }

    /// <summary>
    /// Each call adds one and raises the change flag, and nothing in this class lowers the count.
    /// </summary>
    public void incrementRate5StarPopCount()
    {
        m_rate5StarSysPopCount += 1;
        m_isAnythingChange = true;
    }

    public int Rate5StarPopCount { get { return m_rate5StarSysPopCount; } }

    /// <summary>
    /// Overwrites the fp entry timer with any tick value, earlier or later, unlike setFPEntryTimer.
    /// </summary>
    public void setPunishmentTimer(long _ticks)
    {
        m_fpEntryTimer = _ticks;
        m_isAnythingChange = true;
    }

    /// <summary>
    /// Only moves the timer forward. With 1000 stored, passing 900 is ignored and leaves the change
    /// flag alone, while passing 1200 stores it and raises the flag.
    /// </summary>
    public void setFPEntryTimer(long _ticks)
    {
        if (_ticks > m_fpEntryTimer)
        {
            m_fpEntryTimer = _ticks;
            m_isAnythingChange = true;
        }
    }

    public long getFPEntryTimer()
    {
        return m_fpEntryTimer;
    }

    public void setFPIntroRun()
    {
        m_fpIntroRun = true;
        m_isAnythingChange = true;
    }

    public bool isFPIntroRun
    {
        get
        {
            return m_fpIntroRun;
        }
    }

    public void setFPActivatedRun()
    {
        m_fpActivatedRun = true;
        m_isAnythingChange = true;
    }

    public bool isFPActivatedRun
    {
        get
        {
            return m_fpActivatedRun;
        }
    }

    public void setFPPowerUpsIntroRun()
    {
        m_fpPowerUpsIntroRun = true;
        m_isAnythingChange = true;
    }

    public bool isFPPowerUpsIntroRun
    {
        get
        {
            return m_fpPowerUpsIntroRun;
        }
    }

    public bool isMagnetOn
    {
        get
        {
            return m_magnetPower;
        }
    }

    /// <summary>
    /// Turns magnet power on. There is no setter to turn it off; it returns to false only through a
    /// reset or a load.
    /// </summary>
    public void setMagnetOn()
    {
        m_magnetPower = true;
        m_isAnythingChange = true;
    }

    public bool isMagnetTutorialRun
    {
        get
        {
            return m_magnetTutorialRun;
        }
    }

    public void setMagnetTutorialRun()
    {
        m_magnetTutorialRun = true;
        m_isAnythingChange = true;
    }

    public bool isAdsFreeVersion
    {
        get
        {
            return m_isAdFreeVersion;
        }
    }

    /// <summary>
    /// Read back from field 25 of the current layout, or from index 27 of version 5 and 6 data.
    /// Older records load it as false.
    /// </summary>
    public void setAdsFreeVersion()
    {
        m_isAdFreeVersion = true;
        m_isAnythingChange = true;
    }

    public bool isHiveBoostRolled
    {
        get { return m_isHiveBoostRolled; }
    }

    /// <summary>
    /// Read back from field 26 of the current layout. Every legacy upgrade sets it to false.
    /// </summary>
    public void setHiveBoostRolled()
    {
        m_isHiveBoostRolled = true;
        m_isAnythingChange = true;
    }

    #region version processor

    //version 1
    protected bool processSettingString_1(string _input)
    {
        // Version 1 layout: indices 0 and 1 are not read, and data starts at index 2, two places
        // later than the current layout. Any bad or missing field throws to the catch, so the
        // whole record is rejected and init resets. Fields assigned before the failure are then
        // overwritten by resetSetting.
        try
        {
            string[] strSplits = _input.Split(';');

            //alien type and lock
            string[] lockVals = strSplits[2].Split(',');
            // Unlike the current parser, one bad alien entry fails the whole load.
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                string[] splits = lockVals[i].Split(':');

                alienLockStruct tempStruct = new alienLockStruct();
                tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                tempStruct.m_Unlock = bool.Parse(splits[1]);

                m_alienLocks.Add(tempStruct);
            }

            //energy booster
            m_energyBooster = bool.Parse(strSplits[3]);

            //gold booster
            m_goldBooster = bool.Parse(strSplits[4]);

            //free gold FB,5Star,Twitter,Youtube
            m_freeGoldFB = bool.Parse(strSplits[5]);
            m_freeGold5Star = bool.Parse(strSplits[6]);
            m_freeGoldTwitter = bool.Parse(strSplits[7]);
            m_freeGoldYoutube = bool.Parse(strSplits[8]);

            //tutorial 
            m_basicTutorialRun = bool.Parse(strSplits[9]);
            m_energy1TutorialRun = bool.Parse(strSplits[10]);
            m_energy2TutorialRun = bool.Parse(strSplits[11]);
            m_warpFillTutorialRun = bool.Parse(strSplits[12]);
            m_warpTutorialRun = bool.Parse(strSplits[13]);
            m_naughtyBotsTutorialRun = bool.Parse(strSplits[14]);

            m_powerUpIntroTutorialRun = bool.Parse(strSplits[15]);
            m_powerUpUsed1TutorialRun = bool.Parse(strSplits[16]);
            m_powerUpUsed2TutorialRun = bool.Parse(strSplits[17]);

            string[] itemsInUseTutorialVal = strSplits[18].Split(',');
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                string[] splits = itemsInUseTutorialVal[i].Split(':');
                m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
            }

            // Version 1 ends with the pause tick at index 19. Every later field is given a default
            // below.
            m_pauseTick = long.Parse(strSplits[19]);

            //------end version1
            m_rate5StarSysPopCount = 0;
            // setFPEntryTimer only accepts a later value. When the stored timer is older than now,
            // as the 0 of a newly built object is, the current ticks are stored and the change
            // flag is raised.
            setFPEntryTimer(DateTime.UtcNow.Ticks);
            m_fpIntroRun = false;
            m_fpActivatedRun = false;
            m_fpPowerUpsIntroRun = false;
            //magnet power
            m_magnetPower = false;
            //magnet tutorials
            m_magnetTutorialRun = false;
            m_isAdFreeVersion = false;
            m_isHiveBoostRolled = false;
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }

    //version 2
    protected bool processSettingString_2(string _input)
    {
        // Same layout as version 1 up to index 18. Index 19 now holds the popup count and the
        // pause tick moves to index 20, while the fp fields and later ones are still defaulted.
        try
        {
            string[] strSplits = _input.Split(';');

            //alien type and lock
            string[] lockVals = strSplits[2].Split(',');
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                string[] splits = lockVals[i].Split(':');

                alienLockStruct tempStruct = new alienLockStruct();
                tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                tempStruct.m_Unlock = bool.Parse(splits[1]);

                m_alienLocks.Add(tempStruct);
            }

            //energy booster
            m_energyBooster = bool.Parse(strSplits[3]);

            //gold booster
            m_goldBooster = bool.Parse(strSplits[4]);

            //free gold FB,5Star,Twitter,Youtube
            m_freeGoldFB = bool.Parse(strSplits[5]);
            m_freeGold5Star = bool.Parse(strSplits[6]);
            m_freeGoldTwitter = bool.Parse(strSplits[7]);
            m_freeGoldYoutube = bool.Parse(strSplits[8]);

            //tutorial 
            m_basicTutorialRun = bool.Parse(strSplits[9]);
            m_energy1TutorialRun = bool.Parse(strSplits[10]);
            m_energy2TutorialRun = bool.Parse(strSplits[11]);
            m_warpFillTutorialRun = bool.Parse(strSplits[12]);
            m_warpTutorialRun = bool.Parse(strSplits[13]);
            m_naughtyBotsTutorialRun = bool.Parse(strSplits[14]);

            m_powerUpIntroTutorialRun = bool.Parse(strSplits[15]);
            m_powerUpUsed1TutorialRun = bool.Parse(strSplits[16]);
            m_powerUpUsed2TutorialRun = bool.Parse(strSplits[17]);

            string[] itemsInUseTutorialVal = strSplits[18].Split(',');
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                string[] splits = itemsInUseTutorialVal[i].Split(':');
                m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
            }

            //------end version1-------

            m_rate5StarSysPopCount = int.Parse(strSplits[19]);

            m_pauseTick = long.Parse(strSplits[20]);

            //------end version2
            setFPEntryTimer(DateTime.UtcNow.Ticks);
            m_fpIntroRun = false;
            m_fpActivatedRun = false;
            m_fpPowerUpsIntroRun = false;

            //magnet power
            m_magnetPower = false;
            //magnet tutorials
            m_magnetTutorialRun = false;
            m_isAdFreeVersion = false;
            m_isHiveBoostRolled = false;
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }

    //version 3
    protected bool processSettingString_3(string _input)
    {
        // Adds the fp entry timer and three fp flags at indices 21 to 24, which are now read
        // instead of defaulted. The magnet, ad-free and hive boost fields are still defaulted.
        try
        {
            string[] strSplits = _input.Split(';');

            //alien type and lock
            string[] lockVals = strSplits[2].Split(',');
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                string[] splits = lockVals[i].Split(':');

                alienLockStruct tempStruct = new alienLockStruct();
                tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                tempStruct.m_Unlock = bool.Parse(splits[1]);

                m_alienLocks.Add(tempStruct);
            }

            //energy booster
            m_energyBooster = bool.Parse(strSplits[3]);

            //gold booster
            m_goldBooster = bool.Parse(strSplits[4]);

            //free gold FB,5Star,Twitter,Youtube
            m_freeGoldFB = bool.Parse(strSplits[5]);
            m_freeGold5Star = bool.Parse(strSplits[6]);
            m_freeGoldTwitter = bool.Parse(strSplits[7]);
            m_freeGoldYoutube = bool.Parse(strSplits[8]);

            //tutorial 
            m_basicTutorialRun = bool.Parse(strSplits[9]);
            m_energy1TutorialRun = bool.Parse(strSplits[10]);
            m_energy2TutorialRun = bool.Parse(strSplits[11]);
            m_warpFillTutorialRun = bool.Parse(strSplits[12]);
            m_warpTutorialRun = bool.Parse(strSplits[13]);
            m_naughtyBotsTutorialRun = bool.Parse(strSplits[14]);

            m_powerUpIntroTutorialRun = bool.Parse(strSplits[15]);
            m_powerUpUsed1TutorialRun = bool.Parse(strSplits[16]);
            m_powerUpUsed2TutorialRun = bool.Parse(strSplits[17]);

            string[] itemsInUseTutorialVal = strSplits[18].Split(',');
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                string[] splits = itemsInUseTutorialVal[i].Split(':');
                m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
            }

            //------end version1-------

            m_rate5StarSysPopCount = int.Parse(strSplits[19]);

            m_pauseTick = long.Parse(strSplits[20]);

            //------end version2
            m_fpEntryTimer = long.Parse(strSplits[21]);
            m_fpIntroRun = bool.Parse(strSplits[22]);
            m_fpActivatedRun = bool.Parse(strSplits[23]);
            m_fpPowerUpsIntroRun = bool.Parse(strSplits[24]);

            //magnet power
            m_magnetPower = false;
            //magnet tutorials
            m_magnetTutorialRun = false;
            m_isAdFreeVersion = false;
            m_isHiveBoostRolled = false;
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }

    //version 4
    protected bool processSettingString_4(string _input)
    {
        // Adds magnet power at index 25 and the magnet tutorial flag at index 26, on top of the
        // version 3 positions.
        try
        {
            string[] strSplits = _input.Split(';');

            //alien type and lock
            string[] lockVals = strSplits[2].Split(',');
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                string[] splits = lockVals[i].Split(':');

                alienLockStruct tempStruct = new alienLockStruct();
                tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                tempStruct.m_Unlock = bool.Parse(splits[1]);

                m_alienLocks.Add(tempStruct);
            }

            //energy booster
            m_energyBooster = bool.Parse(strSplits[3]);

            //gold booster
            m_goldBooster = bool.Parse(strSplits[4]);

            //free gold FB,5Star,Twitter,Youtube
            m_freeGoldFB = bool.Parse(strSplits[5]);
            m_freeGold5Star = bool.Parse(strSplits[6]);
            m_freeGoldTwitter = bool.Parse(strSplits[7]);
            m_freeGoldYoutube = bool.Parse(strSplits[8]);

            //tutorial 
            m_basicTutorialRun = bool.Parse(strSplits[9]);
            m_energy1TutorialRun = bool.Parse(strSplits[10]);
            m_energy2TutorialRun = bool.Parse(strSplits[11]);
            m_warpFillTutorialRun = bool.Parse(strSplits[12]);
            m_warpTutorialRun = bool.Parse(strSplits[13]);
            m_naughtyBotsTutorialRun = bool.Parse(strSplits[14]);

            m_powerUpIntroTutorialRun = bool.Parse(strSplits[15]);
            m_powerUpUsed1TutorialRun = bool.Parse(strSplits[16]);
            m_powerUpUsed2TutorialRun = bool.Parse(strSplits[17]);

            string[] itemsInUseTutorialVal = strSplits[18].Split(',');
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                string[] splits = itemsInUseTutorialVal[i].Split(':');
                m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
            }

            //------end version1-------

            m_rate5StarSysPopCount = int.Parse(strSplits[19]);

            m_pauseTick = long.Parse(strSplits[20]);

            //------end version2
            m_fpEntryTimer = long.Parse(strSplits[21]);
            m_fpIntroRun = bool.Parse(strSplits[22]);
            m_fpActivatedRun = bool.Parse(strSplits[23]);
            m_fpPowerUpsIntroRun = bool.Parse(strSplits[24]);

            //magnet power
            m_magnetPower = bool.Parse(strSplits[25]);

            //------end version3
            m_magnetTutorialRun = bool.Parse(strSplits[26]);

            m_isAdFreeVersion = false;
            m_isHiveBoostRolled = false;
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }

    //version 5
    protected bool processSettingString_5(string _input)
    {
        // Adds the ad-free flag at index 27. The hive boost flag is still defaulted to false.
        try
        {
            string[] strSplits = _input.Split(';');

            //alien type and lock
            string[] lockVals = strSplits[2].Split(',');
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                string[] splits = lockVals[i].Split(':');

                alienLockStruct tempStruct = new alienLockStruct();
                tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                tempStruct.m_Unlock = bool.Parse(splits[1]);

                m_alienLocks.Add(tempStruct);
            }

            //energy booster
            m_energyBooster = bool.Parse(strSplits[3]);

            //gold booster
            m_goldBooster = bool.Parse(strSplits[4]);

            //free gold FB,5Star,Twitter,Youtube
            m_freeGoldFB = bool.Parse(strSplits[5]);
            m_freeGold5Star = bool.Parse(strSplits[6]);
            m_freeGoldTwitter = bool.Parse(strSplits[7]);
            m_freeGoldYoutube = bool.Parse(strSplits[8]);

            //tutorial 
            m_basicTutorialRun = bool.Parse(strSplits[9]);
            m_energy1TutorialRun = bool.Parse(strSplits[10]);
            m_energy2TutorialRun = bool.Parse(strSplits[11]);
            m_warpFillTutorialRun = bool.Parse(strSplits[12]);
            m_warpTutorialRun = bool.Parse(strSplits[13]);
            m_naughtyBotsTutorialRun = bool.Parse(strSplits[14]);

            m_powerUpIntroTutorialRun = bool.Parse(strSplits[15]);
            m_powerUpUsed1TutorialRun = bool.Parse(strSplits[16]);
            m_powerUpUsed2TutorialRun = bool.Parse(strSplits[17]);

            string[] itemsInUseTutorialVal = strSplits[18].Split(',');
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                string[] splits = itemsInUseTutorialVal[i].Split(':');
                m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
            }

            //------end version1-------

            m_rate5StarSysPopCount = int.Parse(strSplits[19]);

            m_pauseTick = long.Parse(strSplits[20]);

            //------end version2
            m_fpEntryTimer = long.Parse(strSplits[21]);
            m_fpIntroRun = bool.Parse(strSplits[22]);
            m_fpActivatedRun = bool.Parse(strSplits[23]);
            m_fpPowerUpsIntroRun = bool.Parse(strSplits[24]);

            //magnet power
            m_magnetPower = bool.Parse(strSplits[25]);

            //------end version3
            m_magnetTutorialRun = bool.Parse(strSplits[26]);

            //------end version4
            m_isAdFreeVersion = bool.Parse(strSplits[27]);

            m_isHiveBoostRolled = false;
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }

    //version 6
    protected bool processSettingString_6(string _input)
    {
        // Reads exactly the version 5 positions, indices 2 to 27, and sets the hive boost flag to
        // false. No index past 27 is read.
        try
        {
            string[] strSplits = _input.Split(';');

            //alien type and lock
            string[] lockVals = strSplits[2].Split(',');
            m_alienLocks = new List<alienLockStruct>();
            for (int i = 0; i < lockVals.Length; i++)
            {
                string[] splits = lockVals[i].Split(':');

                alienLockStruct tempStruct = new alienLockStruct();
                tempStruct.m_cellType = (TileScript.CELL_TYPE)Enum.Parse(typeof(TileScript.CELL_TYPE), splits[0]);
                tempStruct.m_Unlock = bool.Parse(splits[1]);

                m_alienLocks.Add(tempStruct);
            }

            //energy booster
            m_energyBooster = bool.Parse(strSplits[3]);

            //gold booster
            m_goldBooster = bool.Parse(strSplits[4]);

            //free gold FB,5Star,Twitter,Youtube
            m_freeGoldFB = bool.Parse(strSplits[5]);
            m_freeGold5Star = bool.Parse(strSplits[6]);
            m_freeGoldTwitter = bool.Parse(strSplits[7]);
            m_freeGoldYoutube = bool.Parse(strSplits[8]);

            //tutorial 
            m_basicTutorialRun = bool.Parse(strSplits[9]);
            m_energy1TutorialRun = bool.Parse(strSplits[10]);
            m_energy2TutorialRun = bool.Parse(strSplits[11]);
            m_warpFillTutorialRun = bool.Parse(strSplits[12]);
            m_warpTutorialRun = bool.Parse(strSplits[13]);
            m_naughtyBotsTutorialRun = bool.Parse(strSplits[14]);

            m_powerUpIntroTutorialRun = bool.Parse(strSplits[15]);
            m_powerUpUsed1TutorialRun = bool.Parse(strSplits[16]);
            m_powerUpUsed2TutorialRun = bool.Parse(strSplits[17]);

            string[] itemsInUseTutorialVal = strSplits[18].Split(',');
            m_powerItemsTutorialRun = new Dictionary<ItemID, bool>();
            for (int i = 0; i < itemsInUseTutorialVal.Length; i++)
            {
                string[] splits = itemsInUseTutorialVal[i].Split(':');
                m_powerItemsTutorialRun.Add((ItemID)Enum.Parse(typeof(ItemID), splits[0]), bool.Parse(splits[1]));
            }

            //------end version1-------

            m_rate5StarSysPopCount = int.Parse(strSplits[19]);

            m_pauseTick = long.Parse(strSplits[20]);

            //------end version2
            m_fpEntryTimer = long.Parse(strSplits[21]);
            m_fpIntroRun = bool.Parse(strSplits[22]);
            m_fpActivatedRun = bool.Parse(strSplits[23]);
            m_fpPowerUpsIntroRun = bool.Parse(strSplits[24]);

            //magnet power
            m_magnetPower = bool.Parse(strSplits[25]);

            //------end version3
            m_magnetTutorialRun = bool.Parse(strSplits[26]);

            //------end version4
            m_isAdFreeVersion = bool.Parse(strSplits[27]);

            //------end version5
            m_isHiveBoostRolled = false;

            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }
    }
    #endregion

}
