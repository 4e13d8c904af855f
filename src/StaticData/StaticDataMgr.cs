/*
 * Loads every encrypted static-data table into dictionaries keyed by record ID, through one lazily
 * created shared instance. LoadData walks the table files in turn. For each file, OpenBinDataFile
 * loads a Resources asset and gets a decrypted stream, and LoadDataBinWorker builds records with
 * ReadFromStream until the stream runs out. The maps stay empty until LoadData is called, and a
 * second call adds the same IDs again, which Dictionary.Add rejects with an exception.
 */
using UnityEngine;
using sysCollections = System.Collections;
using System.Collections.Generic;
using sysIO = System.IO;
using StaticData.Data;

namespace StaticData
{
    public class StaticDataMgr
    {
        static StaticDataMgr instance = null;
        /// <summary>
        /// The getter creates the instance on first access; the protected setter lets a derived
        /// class replace it.
        /// </summary>
        static public StaticDataMgr mInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StaticDataMgr();
                }

                return instance;
            }

            protected set
            {
                instance = value;
            }
        }
        
        // Data Maps
        public Dictionary<ushort, AchievementData> mAchievementDataMap = new Dictionary<ushort, AchievementData>();
        /// <summary>
        /// Each map is keyed by the record's mID, so IDs must be unique within a table file.
        /// </summary>
        public Dictionary<ushort, BottleLevelData> mBottleLevelDataMap = new Dictionary<ushort, BottleLevelData>();
        public Dictionary<ushort, IAPData> mIAPDataMap = new Dictionary<ushort, IAPData>();
        public Dictionary<ushort, LevelData> mLevelDataMap = new Dictionary<ushort, LevelData>();
        public Dictionary<ushort, ProverbData> mProverbDataMap = new Dictionary<ushort, ProverbData>();
        public Dictionary<ushort, StringsData> mStringsDataMap = new Dictionary<ushort, StringsData>();
        public Dictionary<ushort, UnlockData> mUnlockDataMap = new Dictionary<ushort, UnlockData>();

        /// <summary>
        /// Tables load one after another, so an exception from one file stops the sequence and
        /// leaves the later maps empty.
        /// </summary>
        public void LoadData()
        {
            LoadDataBinWorker<AchievementData>("Achievement.bytes", mAchievementDataMap);
            LoadDataBinWorker<BottleLevelData>("BottleLevel.bytes", mBottleLevelDataMap);
            LoadDataBinWorker<IAPData>("IAP.bytes", mIAPDataMap);
            LoadDataBinWorker<LevelData>("Level.bytes", mLevelDataMap);
            LoadDataBinWorker<ProverbData>("Proverb.bytes", mProverbDataMap);
            LoadDataBinWorker<StringsData>("Strings.bytes", mStringsDataMap);
            LoadDataBinWorker<UnlockData>("Unlock.bytes", mUnlockDataMap);

            System.Console.WriteLine("Read All Data Done!");
        }

        private sysIO.Stream OpenBinDataFile(string filename)
        {
            // Strips the six-character .bytes extension and adds the bin folder in front, so
            // Level.bytes with the default folder loads Resources path Xml\Level. If the asset is
            // missing, dataFileText is null and reading .bytes throws before any reader exists.
            TextAsset dataFileText = UnityEngine.Resources.Load(FolderCfg.BinFolder() + filename.Substring(0, filename.Length - 6)) as TextAsset;
            return StaticDataTool.FileDes.DecryptDataToStream(dataFileText.bytes);
        }

        /// <summary>
        /// dic is passed as object and cast back; it must be a Dictionary&lt;ushort, ClassType&gt;
        /// or the cast yields null. process, if given, runs on each record after the record is
        /// stored.
        /// </summary>
        private void LoadDataBinWorker<ClassType> (string filename, object dic, System.Action<ClassType> process = null) where ClassType : BaseDataObject, new()
        {
            Dictionary<ushort, ClassType> dicConvert = dic as Dictionary<ushort, ClassType>;

            sysIO.BinaryReader br = null;
            sysIO.Stream fs = OpenBinDataFile(filename);
            br = new sysIO.BinaryReader(fs);

            try
            {
                // The file holds no record count, so reading continues until BinaryReader throws
                // EndOfStreamException; a record cut short at the end is dropped along with it.
                for (; ; )
                {
                    ClassType data = new ClassType();
                    data.ReadFromStream(br);

                    // A repeated mID makes Add throw ArgumentException, which neither catch
                    // handles, so it propagates after finally runs.
                    dicConvert.Add(data.mID, data);

                    if (process != null)
                    {
                        process(data);
                    }
                }
            }
            catch (sysIO.EndOfStreamException)
            {
				// Reaching the end of the stream is the normal way out of the loop, not an error.
				System.Console.WriteLine(filename + "Load Data Done"); 
            }
            catch (sysIO.IOException e)
            {
                System.Console.WriteLine(e.ToString());
            }
            finally
            {
                // The reader is closed before FileDes.CloseStream is called, whether the loop
                // ended at the end of the stream or on an IOException.
                br.Close();
                StaticDataTool.FileDes.CloseStream();
            }
        }
    }
}
