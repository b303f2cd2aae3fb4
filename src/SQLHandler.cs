/*
 * Stores settings and save slots as JSON strings in two dictionaries: a system one keyed by ID,
 * and a per-slot one keyed by slot number and then ID. Each dictionary is saved whole through ES3
 * with AES encryption whenever a value changes. Initialize queues the load on the CommandHandler,
 * so the dictionaries are null until that command has run, and every getter and setter depends on
 * it. The system dictionary also holds the list of slot numbers in use, updated whenever a slot is
 * created or deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using UniRx;
using UniRx.Triggers;
using SystemInfo = UnityEngine.SystemInfo;


public class SQLHandler : IInitializable
{
    [Inject] private CommandHandler _ch;
    [Serializable]
    public class Settings
    {
        public string SystemDataTableName;
        public string TempDataTableTitle;
    }
    [Serializable]
    public class SystemSQLTitles
    {
        public string ExistTempDataSlotsTitle;
        public string ADLocationCodeTitle;
        public string BackgroundMusicVolumeTitle;
        public string EffectSoundVolumeTitle;
    }

    private readonly Settings _settings;
    public readonly SystemSQLTitles SystemTitles;
    private Dictionary<string, string> SystemDataDic;
    private Dictionary<int, Dictionary<string, string>> TempDataDic;
    private ES3Settings es3Setting;

    public static SQLHandler Instance;

    public SQLHandler(Settings settings, SystemSQLTitles systemTitles)
    {
        _settings = settings;
        SystemTitles = systemTitles;
        // The password is the device's unique identifier, so saved files decrypt only where that
        // identifier is the same.
        es3Setting = new ES3Settings(ES3.EncryptionType.AES, SystemInfo.deviceUniqueIdentifier);
    }


    public void Initialize()
    {
        // Queued with AddToQueue, so the load runs after commands already waiting; the coroutine
        // ends in its first step.
        _ch.ExecuteCommand(Observable.FromMicroCoroutine((_) => InitCoroutine()).AsObservable(),
            CommandHandler.ExecuteType.AddToQueue);
        Instance = this;
    }

    private IEnumerator InitCoroutine()
    {
        // ES3.Load returns the given empty dictionary when the key has no saved data yet.
        SystemDataDic = ES3.Load(_settings.SystemDataTableName, new Dictionary<string, string>(), es3Setting);
        GetSystemData(SystemTitles.ExistTempDataSlotsTitle, new List<int>());
        TempDataDic = ES3.Load(_settings.TempDataTableTitle, new Dictionary<int, Dictionary<string, string>>(),
            es3Setting);
        yield break;
    }

    public void SetSystemData<T>(string ID, T value)
    {
        var jsonValue = JsonConvert.SerializeObject(value);
        if (SystemDataDic.ContainsKey(ID))
        {
            // Compares the JSON text, so writing an equal value skips the save; any change
            // rewrites the whole dictionary.
            if (SystemDataDic[ID] == jsonValue)
            {
                return;
            }

            SystemDataDic[ID] = jsonValue;
        }
        else
        {
            SystemDataDic.Add(ID, jsonValue);
        }

        ES3.Save(_settings.SystemDataTableName, SystemDataDic, es3Setting);
    }


    public T GetSystemData<T>(string ID, T defaltValue)
    {
        if (SystemDataDic.ContainsKey(ID))
        {
            // The stored JSON must deserialize to T; a missing ID returns the default instead.
            return JsonConvert.DeserializeObject<T>(SystemDataDic[ID]);
        }

        return defaltValue;
    }

    public void SetTempData<T>(string ID, T value, int slotID = 0)
    {
        var jsonValue = JsonConvert.SerializeObject(value);
        if (!TempDataDic.ContainsKey(slotID))
        {
            TempDataDic.Add(slotID, new Dictionary<string, string>());
            // The first write to a slot records the slot list, for example slots 0 then 2 store
            // [0,2].
            SetSystemData(SystemTitles.ExistTempDataSlotsTitle, TempDataDic.Keys.ToList());
        }

        if (TempDataDic[slotID].ContainsKey(ID))
        {
            if (TempDataDic[slotID][ID] == jsonValue)
            {
                return;
            }

            TempDataDic[slotID][ID] = jsonValue;
        }
        else
        {
            TempDataDic[slotID].Add(ID, jsonValue);
        }

        ES3.Save(_settings.TempDataTableTitle, TempDataDic, es3Setting);
    }

    public T GetTempData<T>(string ID, T defaltValue, int slotID = 0)
    {
        if (TempDataDic.ContainsKey(slotID))
        {
            if (TempDataDic[slotID].ContainsKey(ID))
            {
                return JsonConvert.DeserializeObject<T>(TempDataDic[slotID][ID]);
            }
        }

        return defaltValue;
    }

    public void DeleteTempData(int slotID = 0)
    {
        if (TempDataDic.ContainsKey(slotID))
        {
            TempDataDic.Remove(slotID);
            SetSystemData(SystemTitles.ExistTempDataSlotsTitle, TempDataDic.Keys.ToList());
            ES3.Save(_settings.TempDataTableTitle, TempDataDic, es3Setting);
        }
    }

    public void DeleteAllTempData()
    {
        // Iterates a copy of the keys because DeleteTempData removes entries; each slot deletion
        // saves on its own.
        foreach (var id in TempDataDic.Keys.ToList())
        {
            DeleteTempData(id);
        }
    }

    public void DeleteAllData()
    {
        DeleteAllTempData();
        // This also drops the slot list kept under ExistTempDataSlotsTitle.
        SystemDataDic.Clear();
        ES3.Save(_settings.SystemDataTableName, SystemDataDic, es3Setting);
    }
}
