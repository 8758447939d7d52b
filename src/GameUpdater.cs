/*
 * Startup loader that seeds the levels folder with the shipped level files, lists the XML levels
 * into MultiplayerHandler, reconciles saved per-level progress with that list, then signals
 * completion and hides its canvas group. Awake sets the paths and picks the Android or desktop
 * coroutine. Both coroutines run the same sequence after the copy step, with a one-second wait
 * before listing levels and another before UpdateComplete. CheckUserGameData must run after
 * LevelFiles is filled, because it adds and removes progress entries by matching those names. The
 * reconciled list is sorted, handed to MultiplayerHandler and written back to user.data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class GameUpdater : MonoBehaviour {
    public ProgressBar.ProgressRadialBehaviour progressBar;


    private string UpdateFilePath = "";
    private string LevelsFolder = "";

    float timePassed;
    bool hasErrorMessageShown;
    private string UserGameDataFilePath = "";
    /// <summary>
    /// When true, CheckUserGameData ignores any existing save, rebuilds progress with every level
    /// uncompleted, and then overwrites user.data with it.
    /// </summary>
    public bool isEditorGame = false;
    public GameObject editorModeTextGo;
    public CanvasGroup _myCg;

    void Awake() {

        UpdateFilePath = Path.Combine(Application.persistentDataPath, "update.data");
        UserGameDataFilePath = Path.Combine(Application.persistentDataPath, "user.data");
        // The folder is created if missing so the copy and listing steps below can open it.
        LevelsFolder = SME.Singleton<SnappyMapEditor>.Instance.GetmapDirectoryBuild();
        if (!Directory.Exists(LevelsFolder)) {
            Directory.CreateDirectory(LevelsFolder);
        }

        // Android streaming assets sit inside the APK and cannot be listed with DirectoryInfo, so
        // that platform reads them through BetterStreamingAssets, which must be initialized before
        // its first call.
        if(Application.platform == RuntimePlatform.Android) {
            BetterStreamingAssets.Initialize();
            StartCoroutine(StartActualAndroid());
        } else {
            StartCoroutine(StartActual());
        }

    }

    IEnumerator StartActualAndroid() {
        // The flag key combines the app version with "MAP", so the shipped levels are copied once
        // per installed version; same-named files in the levels folder are overwritten, other
        // files stay.
        if(!PlayerPrefs.HasKey(Application.version.ToString() + "MAP")) {            
            // Every returned file is copied whatever its extension, unlike the desktop branch,
            // which copies only .xml files; the streaming-assets prefix is stripped so the file
            // lands under LevelsFolder.
            foreach(string file in BetterStreamingAssets.GetFiles(Path.DirectorySeparatorChar.ToString() + Path.DirectorySeparatorChar)) {
                string relativePath = file.Replace(Application.streamingAssetsPath, "");
                string fullPath = Path.Combine(LevelsFolder, relativePath);
                byte[] fileData = BetterStreamingAssets.ReadAllBytes(file);
                File.WriteAllBytes(fullPath, fileData);
            }
            PlayerPrefs.SetInt(Application.version.ToString() + "MAP", 1);
            PlayerPrefs.Save();
        }
        
        editorModeTextGo.SetActive(false);
        yield return new WaitForSeconds(1);
        // Names keep their .xml extension, and these exact strings are what saved progress entries
        // are matched against.
        foreach (FileInfo file in new DirectoryInfo(LevelsFolder).GetFiles()) {
            if (file.Extension == ".xml") {
                MultiplayerHandler.instance.LevelFiles.Add(file.Name);
            }
        }
        // Must follow the listing above, since reconciliation compares saved entries with
        // LevelFiles.
        CheckUserGameData();
        yield return new WaitForSeconds(1);
        MultiplayerHandler.instance.UpdateComplete();
        // Zero alpha alone would still catch clicks; turning off interactable and blocksRaycasts
        // lets input reach the UI beneath.
        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }

    IEnumerator StartActual() {
        // The desktop build reads streaming assets straight from disk; the listing is taken even
        // when the version flag skips the copy.
        FileInfo[] files = new DirectoryInfo(Application.streamingAssetsPath).GetFiles();
        if (!PlayerPrefs.HasKey(Application.version.ToString() + "MAP")) {
            foreach (FileInfo file in files) {
                if (file.Extension == ".xml") {
                    file.CopyTo(Path.Combine(LevelsFolder, file.Name), true);
                }
            }
            PlayerPrefs.SetInt(Application.version.ToString() + "MAP", 1);
            PlayerPrefs.Save();
        }

        editorModeTextGo.SetActive(false);
        yield return new WaitForSeconds(1);
        foreach (FileInfo file in new DirectoryInfo(LevelsFolder).GetFiles()) {
            if (file.Extension == ".xml") {
                MultiplayerHandler.instance.LevelFiles.Add(file.Name);
            }
        }
        CheckUserGameData();
        yield return new WaitForSeconds(1);
        MultiplayerHandler.instance.UpdateComplete();
        _myCg.alpha = 0;
        _myCg.interactable = false;
        _myCg.blocksRaycasts = false;
    }
    /// <summary>
    /// Builds the progress list, either by reconciling user.data with LevelFiles or, with no save
    /// or in an editor game, by creating one uncompleted entry per level; the result always
    /// replaces user.data.
    /// </summary>
    void CheckUserGameData() {
        // Check user game data
        List<LevelData> userGameData = new List<LevelData>();
        if (isEditorGame == false && File.Exists(UserGameDataFilePath)) {
            FileStream dataStream = File.Open(UserGameDataFilePath, FileMode.Open);
            userGameData = new List<LevelData>();
            BinaryFormatter bformatter = new BinaryFormatter();
            // The binder rejects every type except the LevelData list, array and element, and its
            // exception is caught below like any other read failure.
            bformatter.Binder = new LevelDataBinder();
            try {
                userGameData = (List<LevelData>)bformatter.Deserialize(dataStream);
            } catch (Exception) {
                // An unreadable save starts the progress afresh: every level is added below.
                userGameData = new List<LevelData>();
            } finally {
                // Closing in finally frees the file even after a failed read, so File.Create at
                // the end can reopen the same path.
                dataStream.Close();
            }

            // Both passes run whatever the counts: a level replaced by another leaves them equal.
            for (int i = 0; i < MultiplayerHandler.instance.LevelFiles.Count; i++) {
                // Example: LevelFiles {a.xml, b.xml} and a save holding {b.xml completed, c.xml};
                // this pass adds a.xml as uncompleted, the next removes c.xml, leaving a.xml and a
                // completed b.xml.
                bool isLevelInUser = false;
                for (int ud = 0; ud < userGameData.Count; ud++) {
                    Debug.Log("---- MultiplayerHandler   " + (MultiplayerHandler.instance.LevelFiles[i] == null).ToString());
                    Debug.Log("---- userGameData [ud]   " + ud.ToString() + "  " + (userGameData[ud] == null).ToString());
                    // Matching is by exact name, so a renamed level file counts as a new level and
                    // its old entry is dropped in the second pass.
                    if (userGameData[ud].levelName == MultiplayerHandler.instance.LevelFiles[i]) {
                        isLevelInUser = true;
                    }
                }
                if (!isLevelInUser) {
                    userGameData.Add(new LevelData {
                        levelName = MultiplayerHandler.instance.LevelFiles[i],
                        isCompleted = false
                    });
                }
            }
            for (int i = 0; i < userGameData.Count; i++) {
                bool isLevelInWorld = false;
                for (int ud = 0; ud < MultiplayerHandler.instance.LevelFiles.Count; ud++) {
                    if (MultiplayerHandler.instance.LevelFiles[ud] == userGameData[i].levelName) {
                        isLevelInWorld = true;
                    }
                }
                if (!isLevelInWorld) {
                    userGameData.Remove(userGameData[i]);
                    // Stepping back re-checks slot i, which now holds the entry that followed the
                    // removed one; without it that entry would be skipped.
                    i--;
                }
            }
        } else {
            foreach (string file in MultiplayerHandler.instance.LevelFiles) {
                userGameData.Add(
                    new LevelData {
                        levelName = file,
                        isCompleted = false,
                    }
                    );
            }
        }
        // Entries are ordered by levelName through ns.NumericComparer, with a new comparer created
        // for each comparison.
        userGameData.Sort((a, b) => new ns.NumericComparer().Compare(a.levelName, b.levelName));
        MultiplayerHandler.instance.UserGameData = userGameData;

        // File.Create truncates any existing save, and the write needs no binder because the
        // binder only restricts reading.
        FileStream file2 = File.Create(UserGameDataFilePath);
        BinaryFormatter bformatter2 = new BinaryFormatter();
        bformatter2.Serialize(file2, userGameData);
        file2.Close();
    }

    // Only the level progress types may be read back from the save file.
    private sealed class LevelDataBinder : SerializationBinder {
        /// <summary>
        /// Type.GetType returns null for an unknown name, which matches none of the allowed types
        /// and so also throws.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == typeof(List<LevelData>) || type == typeof(LevelData) || type == typeof(LevelData[])) {
                return type;
            }
            throw new SerializationException("Unexpected type in user data: " + typeName);
        }
    }
}
