/*
 * Saves and loads game state by letting each registered PartialStore component read from and write
 * to a MyStore. Two backends exist: the PreviewLabs PlayerPrefs with encryption enabled (PLStore)
 * and Unity's PlayerPrefs (NormalStore). InitComponent builds both once; if the PreviewLabs store
 * throws on init, it is wiped and refilled from the Unity store. Load reads the PreviewLabs store
 * and falls back to the Unity store on any exception. Save writes every partial store into both
 * backends, but only after a load, and Init can start a coroutine that repeats Save at a fixed
 * interval.
 */
#define LOCAL_DEBUG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using PreviewLabs;

public class SaveDataManager : MonoBehaviour
{
    /// <summary>
    /// Lets Start and Init both call InitComponent without rebuilding the stores.
    /// </summary>
    bool componentInited;

    public bool autoSaving = true;
    public float autoSaveIntervalSec = 10f;
    /// <summary>
    /// Holds the running auto-save coroutine; while it is non-null, Init never starts a second one.
    /// </summary>
    public IEnumerator autoSaver = null;
    bool autoLoaded;

    public bool autoInit;
    public bool autoLoad;

    /// <summary>
    /// Set by Load or by the failover path; while it is false Save returns at once, so state never
    /// read from storage is not written back over it.
    /// </summary>
    bool firstLoaded;
    PLStore plStore;
    NormalStore normalStore;
    List<MyStore> stores;

    public List<PartialStore> partialStores = new List<PartialStore> ();

    /// <summary>
    /// Calls to this are dropped at compile time unless LOCAL_DEBUG is defined, which the define at
    /// the top of this file does.
    /// </summary>
    [Conditional ("LOCAL_DEBUG")]
    public static void LOG (string str, string prefix = "SDManager: ")
    {
        UnityEngine.Debug.Log (prefix + str);
    }

    private void InitComponent ()
    {
        if (componentInited)
            return;
        
        normalStore = new NormalStore ();
        stores = new List<MyStore> ();
        // Encryption is enabled before the store is initialised, so it applies on both the normal
        // and the failover path.
        PreviewLabs.PlayerPrefs.EnableEncryption (true);

        try {
            PreviewLabs.PlayerPrefs.Init ();
            plStore = new PLStore ();
        } catch (Exception e) {
            Utils.SendCustomEventToAnalytics ("ERROR", new Dictionary<string, object> { { "functionName", "SaveDataManager.cs::InitComponent() PLStore FailOver!" }, { "exception", e.ToString () } });

            UnityEngine.Debug.LogWarning ("warning: pls failover start. ");

            // Failover: the PreviewLabs data is erased, flushed and re-initialised empty, then
            // every partial store is loaded from Unity PlayerPrefs and saved into the fresh store.
            PreviewLabs.PlayerPrefs.DeleteAll ();
            PreviewLabs.PlayerPrefs.Flush ();
            PreviewLabs.PlayerPrefs.Init ();
            plStore = new PLStore ();

            foreach (var s in partialStores) {
                s.Load (normalStore);
            }
            foreach (var s in partialStores) {
                s.Save (plStore);
            }
            plStore.Finish ();

            UnityEngine.Debug.LogWarning ("warning: pls failover finish. ");

            // The data is now in memory, so saving is allowed even if Load is never called.
            firstLoaded = true;
        }

        // This order is the order Save writes in: PreviewLabs store first, Unity store second.
        stores.Add (plStore);
        stores.Add (normalStore);
        componentInited = true;
    }

    public void Start ()
    {
        InitComponent ();
        if (autoInit) {
            Init ();
        }
    }

    public void Init ()
    {
        InitComponent ();
        // autoLoaded limits the automatic load to once, even if Init runs again.
        if (autoLoad && !autoLoaded) {
            autoLoaded = true;
            Load ();
        }

        if (autoSaving && autoSaver == null) {
            autoSaver = AutoSave ();
            StartCoroutine (autoSaver);
        }
    }

    public IEnumerator AutoSave ()
    {
        while (true) {
            // Waits before saving, so with the default interval the first automatic save comes 10
            // seconds after Init.
            yield return new WaitForSeconds (autoSaveIntervalSec);
            Save ();
        }
    }

    public void Load ()
    {
        // If any partial store throws, all of them reload from the Unity store, including those
        // that already loaded.
        try {
            foreach (var s in partialStores) {
                s.Load (plStore);
            }
        } catch (Exception e) {
            LOG ("load error: " + e.ToString ());
            foreach (var s in partialStores) {
                s.Load (normalStore);
            }
        }
        firstLoaded = true;
    }

    public void Save ()
    {
        if (!firstLoaded) {
            return;
        }
        // Each backend gets a full pass of every partial store followed by its Finish, which
        // flushes only for PLStore.
        foreach (var store in stores) {
            foreach (var s in partialStores) {
                s.Save (store);
            }
            store.Finish ();
        }
    }

    public interface IPartialStore
    {
        void Save (MyStore store);

        void Load (MyStore store);
    }

    public abstract class PartialStore : MonoBehaviour, IPartialStore
    {
        public abstract void Save (MyStore store);

        public abstract void Load (MyStore store);
    }

    public abstract class MyStoreBase
    {
        /// <summary>
        /// Returns -1 both for a missing key, because the getters pass "-1" as the default, and for
        /// text that is not a valid long, logging an error in that case; "42" gives 42 and "abc"
        /// gives -1.
        /// </summary>
        public long ParseLongPrefByString (string valStr)
        {
            long ret = -1;

            try {
                ret = long.Parse (valStr);
            } catch (Exception e) {
                UnityEngine.Debug.LogError ("SaveData.ParseLongPrefByStringKey() : パース失敗 : " + valStr + " : " + e.ToString ());
            }
            return ret;
        }

    }

    public class NormalStore : MyStoreBase, MyStore
    {
        public bool HasKey (string key)
        {
            return UnityEngine.PlayerPrefs.HasKey (key);
        }

        public bool GetBool (string key)
        {
            // Any stored int other than 1 reads as false, including the 0 Unity returns for a
            // missing key.
            return GetInt (key) == 1 ? true : false;
        }

        public int GetInt (string key)
        {
            return UnityEngine.PlayerPrefs.GetInt (key);
        }

        public long GetLong (string key)
        {
            var valStr = UnityEngine.PlayerPrefs.GetString (key, "-1");
            return ParseLongPrefByString (valStr);
        }

        public string GetString (string key)
        {
            return UnityEngine.PlayerPrefs.GetString (key);
        }

        public void Set (string key, bool val)
        {
            UnityEngine.PlayerPrefs.SetInt (key, val == true ? 1 : 0);
        }

        public void Set (string key, int val)
        {
            UnityEngine.PlayerPrefs.SetInt (key, val);
        }

        public void Set (string key, long val)
        {
            UnityEngine.PlayerPrefs.SetString (key, val.ToString ());
        }

        public void Set (string key, string val)
        {
            UnityEngine.PlayerPrefs.SetString (key, val);
        }

        /// <summary>
        /// When the key exists, the stored number is taken as already encoded and copied into
        /// encvalue; otherwise defaultValue is encoded with target's own seed. The passed object
        /// itself is changed and returned.
        /// </summary>
        public XorInt GetXorInt (string key, XorInt target, int defaultValue = 0)
        {
            int intvalue = GetInt (key);
            if (HasKey (key))
                target.encvalue = intvalue;
            else
                target.intvalue = defaultValue;
            return target;
        }

        public void Set (string key, XorInt val)
        {
            // The encoded form is stored, so reading it back needs an XorInt with the same seed.
            UnityEngine.PlayerPrefs.SetInt (key, val.encvalue);
        }

        public void Finish ()
        {
        }
    }

    public class PLStore : MyStoreBase, MyStore
    {
        public bool HasKey (string key)
        {
            return PreviewLabs.PlayerPrefs.HasKey (key);
        }

        public bool GetBool (string key)
        {
            return GetInt (key) == 1 ? true : false;
        }

        public int GetInt (string key)
        {
            return PreviewLabs.PlayerPrefs.GetInt (key);
        }

        public long GetLong (string key)
        {
            var valStr = PreviewLabs.PlayerPrefs.GetString (key, "-1");
            return ParseLongPrefByString (valStr);
        }

        public string GetString (string key)
        {
            return PreviewLabs.PlayerPrefs.GetString (key);
        }

        public void Set (string key, bool val)
        {
            PreviewLabs.PlayerPrefs.SetInt (key, val == true ? 1 : 0);
        }

        public void Set (string key, int val)
        {
            PreviewLabs.PlayerPrefs.SetInt (key, val);
        }

        public void Set (string key, long val)
        {
            PreviewLabs.PlayerPrefs.SetString (key, val.ToString ());
        }

        public void Set (string key, string val)
        {
            PreviewLabs.PlayerPrefs.SetString (key, val);
        }

        /// <summary>
        /// Follows the same rule as NormalStore.GetXorInt, against the PreviewLabs store.
        /// </summary>
        public XorInt GetXorInt (string key, XorInt target, int defaultValue = 0)
        {
            int intvalue = GetInt (key);
            if (HasKey (key))
                target.encvalue = intvalue;
            else
                target.intvalue = defaultValue;
            return target;
        }

        public void Set (string key, XorInt val)
        {
            PreviewLabs.PlayerPrefs.SetInt (key, val.encvalue);
        }

        public void Finish ()
        {
            // Writes out pending PreviewLabs changes; NormalStore's Finish does nothing.
            PreviewLabs.PlayerPrefs.Flush ();
        }
    }

    public interface MyStore
    {
        bool HasKey (string key);

        bool GetBool (string key);

        int GetInt (string key);

        long GetLong (string key);

        string GetString (string key);

        void Set (string key, bool val);

        void Set (string key, int val);

        void Set (string key, long val);

        void Set (string key, string val);

        /// <summary>
        /// Unlike the implementations, this declaration gives defaultValue no default, so calls
        /// through MyStore must pass it.
        /// </summary>
        XorInt GetXorInt (string key, XorInt target, int defaultValue);

        void Set (string key, XorInt val);

        void Finish ();
    }
}
