using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public partial class ACEStorage : ACEMonoSingleton<ACEStorage>
{
    public delegate void OnStorageLoaded(string filename);
    public delegate void OnStorageSaving(string filename);

    [SerializeField]
    private bool m_LoadOnAwake = true;

    [SerializeField]
    private string m_FilenamePrefix = "storage_";

    [SerializeField]
    private string m_CommonStorageFilename = "common";

    [SerializeField]
    private string[] m_FilesToAutoload = new string[0];

    [SerializeField]
    private bool m_UseEncryption = true;

    // Loaded files
    private static HashSet<string> m_LoadedFiles = new HashSet<string>();

    // Saving listeners for file
    private static Dictionary<string, OnStorageSaving> m_SavingListeners = new Dictionary<string, OnStorageSaving>();

    // Whenever a file is loaded, notify listeners
    private static Dictionary<string, OnStorageLoaded> m_LoadedListeners = new Dictionary<string, OnStorageLoaded>();

    // Store all values
    private static Dictionary<string, object> m_StorageTable = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
    private static string[] m_FileNames = null;

    public static string FolderPath
    {
        get
        {
#if !UNITY_WEB_PLAYER && !UNITY_METRO_PLAYER
                return Application.persistentDataPath + "/";
#endif

#pragma warning disable 0162
            return (string.Empty);
#pragma warning restore 0162
        }
    }

    public static string CommonStorageFilename
    {
        get
        {
            return ("internal_" + ACEStorage.Instance.m_CommonStorageFilename);
        }
    }

    public static string FilenamePrefix
    {
        get
        {
            return (ACEStorage.Instance.m_FilenamePrefix);
        }
    }

    private static bool IsStringValid(string key)
    {
        bool result = (!string.IsNullOrEmpty(key));
        return (result);
    }

    private static bool ValidateKeys(string valueKey, string uniqueKey, string filenameKey)
    {
        bool result = (!string.IsNullOrEmpty(valueKey) && !string.IsNullOrEmpty(uniqueKey) && !string.IsNullOrEmpty(filenameKey));
        return (result);
    }

    private static bool ValidateValue(object value, string valueKey = "", string uniqueKey = "")
    {
        if (value == null)
        {
            Debug.LogError("Value was not saved for valueKey '" + valueKey + "' & uniqueKey '" + uniqueKey + "'! The value is null!", ACEStorage.Instance);
            return (false);
        }

        return (true);
    }

    private static bool TryGetTable(out Dictionary<string, object> table, string filename, string uniqueKey, bool createIfNotExists)
    {
        table = null;
        if (!IsStringValid(filename) || !IsStringValid(uniqueKey))
        {
            return (false);
        }

        Dictionary<string, object> localTable = null;

        if (!m_StorageTable.ContainsKey(filename))
        {
            if (createIfNotExists)
            {
                Debug.Log("StorageTable didn't exist file '" + filename + "', creating new...", ACEStorage.Instance);
                localTable = new Dictionary<string, object>();
                m_StorageTable.Add(filename, localTable);
            }
            else
            {
                return (false);
            }
        }
        else
        {
            localTable = (Dictionary<string, object>)(m_StorageTable[filename]);
        }

        if (!localTable.ContainsKey(uniqueKey))
        {
            if (createIfNotExists)
            {
                localTable.Add(uniqueKey, new Dictionary<string, object>());
                table = (Dictionary<string, object>)(localTable[uniqueKey]);
                return (true);
            }

            return (false);
        }

        object newTable = localTable[uniqueKey];
        if (newTable.GetType() != typeof(Dictionary<string, object>))
        {
            Debug.LogError("Wrong type: " + newTable.GetType().Name);
        }
        
        table = (Dictionary<string, object>)newTable;
        return (true);
    }

    private static bool WriteToFile<T>(ref T data, string filePath)
    {
        try
        {
            // Serialize
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.All;
            string output = JsonConvert.SerializeObject(data, Formatting.Indented, settings);
            
            // Optional encryption
            if (ACEStorage.Instance.m_UseEncryption)
            {
                output = ACEEncryptor.EncryptDecrypt(output);
            }

            // Write
            using (StreamWriter sr = File.CreateText(filePath))
            {
                sr.Write(output);
            }
            return (true);
        }
        catch (JsonSerializationException ex)
        {
            Debug.LogError("Failed to serialize!" + ex.ToString(), ACEStorage.Instance);
        }
        catch (Exception ex)
        {
            Debug.LogError("Failed to write to file! " + ex.ToString(), ACEStorage.Instance);
        }
        return (false);
    }

    private static bool HasOnlyStorageTypes(string json, Type rootType)
    {
        JContainer root = JToken.Parse(json) as JContainer;
        if (root == null)
        {
            return (true);
        }

        foreach (JToken token in root.Descendants())
        {
            JProperty property = token as JProperty;
            if (property == null || property.Name != "$type")
            {
                continue;
            }

            if (property.Value.Type != JTokenType.String)
            {
                return (false);
            }

            Type type = Type.GetType((string)property.Value, false);
            if (type == null || (type != rootType && type != typeof(Dictionary<string, object>)))
            {
                return (false);
            }
        }

        return (true);
    }

    private static bool ReadFromFile<T>(out T obj, string filePath)
    {
        obj = default(T);

        try
        {
            // Load from file
            StreamReader sr = new StreamReader(filePath);
            string data = sr.ReadToEnd();
            sr.Close();

            // File not found / empty
            if (string.IsNullOrEmpty(data))
            {
                return (false);
            }

            // Optional decryption
            if (ACEStorage.Instance.m_UseEncryption)
            {
                data = ACEEncryptor.EncryptDecrypt(data);
            }

            // Only the storage's own container types may be named in the file
            if (!HasOnlyStorageTypes(data, typeof(T)))
            {
                Debug.Log("Storage not loaded. Unexpected type in file: " + filePath);
                return (false);
            }

            // Deserialize
            JsonSerializerSettings settings = new JsonSerializerSettings();

            settings.TypeNameHandling = TypeNameHandling.All;
            obj = JsonConvert.DeserializeObject<T>(data, settings);

            return (true);
        }
        catch (FileNotFoundException)
        {
            Debug.Log("Storage not loaded. File not found at path: " + filePath);
            return (false);
        }
        catch (JsonException ex)
        {
            Debug.Log("Storage not loaded. Json exception: " + ex.ToString());
            return (false);
        }
        catch (System.IO.IsolatedStorage.IsolatedStorageException)
        {
            Debug.Log("Storage not loaded. File not found at path: " + filePath);
            return (false);
        }
    }

    /// <summary>
    /// Registers a listener for the specified file
    /// </summary>
    public static void RegisterSavingListener(OnStorageSaving listener, string filename = null)
    {
        if (filename == null)
        {
            filename = ACEStorage.CommonStorageFilename;
        }

        if (!m_SavingListeners.ContainsKey(filename))
        {
            m_SavingListeners.Add(filename, null);

            if (!m_StorageTable.ContainsKey(filename))
            {
                m_StorageTable.Add(filename, new Dictionary<string, object>());
            }
        }

        m_SavingListeners[filename] += listener;
    }

    /// <summary>
    /// Unregisters a listener for the specified file
    /// </summary>
    public static void UnregisterSavingListener(OnStorageSaving listener, string filename = null)
    {
        if (filename == null)
        {
            filename = ACEStorage.CommonStorageFilename;
        }

        if (m_SavingListeners.ContainsKey(filename))
        {
            m_SavingListeners[filename] -= listener;
        }
    }

    /// <summary>
    /// Registers a listener for the specified file
    /// </summary>
    public static void RegisterLoadedListener(OnStorageLoaded listener, string filename = null)
    {
        if (filename == null)
        {
            filename = ACEStorage.CommonStorageFilename;
        }

        if (!m_LoadedListeners.ContainsKey(filename))
        {
            m_LoadedListeners.Add(filename, null);
        }

        m_LoadedListeners[filename] += listener;

        // If the file is already loaded, notify the listener immediately
        if (m_LoadedFiles.Contains(filename) && listener != null)
        {
            listener(filename);
        }
    }

    /// <summary>
    /// Unregisters a listener for the specified file
    /// </summary>
    public static void UnregisterLoadedListener(OnStorageLoaded listener, string filename = null)
    {
        if (filename == null)
        {
            filename = ACEStorage.CommonStorageFilename;
        }

        if (m_LoadedListeners.ContainsKey(filename))
        {
            m_LoadedListeners[filename] -= listener;
        }
    }

    private static void NotifySavingListeners(string filename)
    {
        Debug.Log("Saving file '" + filename + "', notifying listeners!", ACEStorage.Instance);

        if (m_SavingListeners.ContainsKey(filename))
        {
            OnStorageSaving listener = m_SavingListeners[filename];

            if (listener != null)
            {
                listener(filename);
            }
        }
    }

    private static void NotifyLoadedListeners(string filename)
    {
        Debug.Log("File '" + filename + "' loaded, notifying listeners!", ACEStorage.Instance);

        if (m_LoadedListeners.ContainsKey(filename))
        {
            OnStorageLoaded listener = m_LoadedListeners[filename];

            if (listener != null)
            {
                listener(filename);
            }
        }
    }

    /// <summary>
    /// Deletes the specified value by removing it from the common storage file
    /// </summary>
    public static void DeleteValue(object value, string key)
    {
        DeleteValue(value, key, ACEStorage.Instance, CommonStorageFilename);
    }

    /// <summary>
    /// Deletes the specified value by removing it from the common storage file
    /// </summary>
    public static void DeleteValue(object value, string key, object caller)
    {
        DeleteValue(value, key, caller, ACEStorage.CommonStorageFilename);
    }

    /// <summary>
    /// Deletes the specified value by removing it from the storage file
    /// </summary>
    public static void DeleteValue(object value, string valueKey, object caller, string filename)
    {
        // Generate unique key
        string uniqueKey = caller.GetType().Name;

        // Validate input
        if (!ValidateKeys(valueKey, uniqueKey, filename))
        {
            Debug.LogError("Can't save, invalid keys! ValueKey: " + valueKey + " UniqueKey: " + uniqueKey + " filename: " + filename);
            return;
        }

        if (!ValidateValue(value, valueKey, uniqueKey))
        {
            return;
        }

        Dictionary<string, object> table = null;
        if (!TryGetTable(out table, filename, uniqueKey, false))
        {
            return;
        }

        // Delete from table
        if (table.ContainsKey(valueKey))
        {
            table.Remove(valueKey);
        }
        else
        {
            Debug.LogWarning("Value for key '" + valueKey + "' with unique key'" + uniqueKey + "' not deleted! Value didn't exist.", ACEStorage.Instance);
        }
    }

    public static void DeleteAll()
    {
        // The files go too, or a later load brings the values back
        foreach (string file in m_StorageTable.Keys)
        {
            File.Delete(ACEStorage.FolderPath + ACEStorage.FilenamePrefix + file);
        }

        m_StorageTable.Clear();
        m_LoadedFiles.Clear();
        Debug.Log("Deleted all stored values!");
    }

    /// <summary>
    /// Set a value in the common storage file
    /// ACEStorage.SetValue<int>(0, "experience");
    /// </summary>
    public static void SetValue<T>(T value, string key)
    {
        SetValue<T>(value, key, ACEStorage.Instance, ACEStorage.CommonStorageFilename);
    }

    /// <summary>
    /// Set a value in the common storage file using the caller object to generate a unique key
    /// ACEStorage.SetValue<int>(0, "experience", this);
    /// </summary>
    public static void SetValue<T>(T value, string valueKey, object caller)
    {
        SetValue<T>(value, valueKey, caller, ACEStorage.CommonStorageFilename);
    }

    /// <summary>
    /// Set a value in the specified file using the caller object to generate a unique key
    /// ACEStorage.SetValue<int>(0, "experience", this, "myFilename");
    /// </summary>
    public static void SetValue<T>(T value, string valueKey, object caller, string filename)
    {
        // Generate unique key
        string uniqueKey = caller.GetType().Name;

        // Validate input
        if (!ValidateKeys(valueKey, uniqueKey, filename))
        {
            Debug.LogError("Can't save, invalid keys! ValueKey: " + valueKey + " UniqueKey: " + uniqueKey + " filename: " + filename);
            return;
        }

        if (!ValidateValue(value, valueKey, uniqueKey))
        {
            return;
        }

        Dictionary<string, object> table = null;
        if (!TryGetTable(out table, filename, uniqueKey, true))
        {
            return;
        }

        try
        {
            // Serialize value
            string serializedValue = JsonConvert.SerializeObject(value);

            // Save in table
            if (table.ContainsKey(valueKey))
            {
                table[valueKey] = serializedValue;
            }
            else
            {
                table.Add(valueKey, serializedValue);
            }
        }
        catch (JsonSerializationException ex)
        {
            Debug.LogError(string.Format("Failed to serialize value {0} for key {1}, caller {2} & filename {3}. Error: {4}", value, valueKey, caller.GetType().Name, filename, ex.ToString()), ACEStorage.Instance);
        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("Failed to serialize value {0} for key {1}, caller {2} & filename {3}. Error: {4}", value, valueKey, caller.GetType().Name, filename, ex.ToString()), ACEStorage.Instance);
        }
    }

    /// <summary>
    /// Get and set a value in the common storage file
    /// </summary>
    public static bool GetAndSetValue<T>(string valueKey, ref T value)
    {
        return (GetAndSetValue(valueKey, ACEStorage.Instance, ref value, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Get and set a value in the common storage file
    /// </summary>
    public static bool GetAndSetValue<T>(string valueKey, object caller, ref T value)
    {
        return (GetAndSetValue(valueKey, caller, ref value, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Get and set a value in the specified storage file
    /// </summary>
    public static bool GetAndSetValue<T>(string valueKey, object caller, ref T value, string filename)
    {
        T tmpValue = default(T);

        if (HasValue(valueKey, caller, filename))
        {
            if (GetValue(valueKey, caller, out tmpValue, filename))
            {
                value = tmpValue;
                return (true);
            }

            return (false);
        }
        else
        {
            return (false);
        }
    }    

    /// <summary>
    /// Gets the values from the storage and replaces the values in the lists, if any
    /// If the list is null, is does nothing
    /// </summary>
    public static bool GetAndReplaceListValues<T>(string valueKey, object caller, ref T value) where T : System.Collections.IList
    {
        return (GetAndReplaceListValues(valueKey, caller, ref value, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Gets the values from the specified storage file and replaces the values in the list, if any.
    /// The list object stays the same, so whoever listens to it keeps listening.
    /// If the list is null, is does nothing
    /// </summary>
    public static bool GetAndReplaceListValues<T>(string valueKey, object caller, ref T value, string filename) where T : System.Collections.IList
    {
        T storedValue;
        if (value == null || !GetValue(valueKey, caller, out storedValue, filename) || storedValue == null)
        {
            return (false);
        }

        value.Clear();
        foreach (var item in storedValue)
        {
            value.Add(item);
        }
        return (true);
    }

    /// <summary>
    /// Get a value from the common storage file
    /// ACEStorage.GetValue<int>("experience", out someIntValue);
    /// </summary>
    public static bool GetValue<T>(string valueKey, out T outVal)
    {
        return (GetValue<T>(valueKey, ACEStorage.Instance, out outVal, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Get a value from the common storage file using the caller object to generate a unique key
    /// ACEStorage.GetValue<int>("experience", this, out someIntValue)
    /// </summary>
    public static bool GetValue<T>(string valueKey, object caller, out T outVal)
    {
        return (GetValue<T>(valueKey, caller, out outVal, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Get a value from the specified file using the caller object to generate a unique key
    /// ACEStorage.GetValue<int>("experience", this, out someIntValue, "myFilename")
    /// </summary>
    public static bool GetValue<T>(string valueKey, object caller, out T outVal, string filename)
    {
        outVal = default(T);

        // Generate unique key
        string uniqueKey = caller.GetType().Name;

        // Validate input
        if (!ValidateKeys(valueKey, uniqueKey, filename))
        {
            Debug.LogError("Can't save, invalid keys! ValueKey: " + valueKey + " UniqueKey: " + uniqueKey + " filename: " + filename);
            return (false);
        }

        if (!HasValue(valueKey, caller, filename))
        {
            return (false);
        }

        Dictionary<string, object> table = null;
        if (!TryGetTable(out table, filename, uniqueKey, false))
        {
            return (false);
        }
        
        if (table.ContainsKey(valueKey))
        {
            T dataValue = default(T);
            try
            {
                dataValue = JsonConvert.DeserializeObject<T>((string)(table[valueKey]));  

                outVal = dataValue;
                return (true);
            }
            catch (JsonReaderException ex)
            {
                Debug.LogWarning(ex.ToString(), ACEStorage.Instance);
                Debug.LogError(string.Format("Failed to deserialize value to type {0} for key {1}, caller {2} & filename {3}. Error: {4}", typeof(T).Name, valueKey, caller.GetType().Name, filename, ex.ToString()), ACEStorage.Instance);
                return (false);
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("Failed to deserialize value to type {0} for key {1}, caller {2} & filename {3}. Error: {4}", typeof(T).Name, valueKey, caller.GetType().Name, filename, ex.ToString()), ACEStorage.Instance);
                return (false);
            }
        }
        else
        {
            Debug.Log("No value stored with key '" + valueKey + "' with uniqueKey '" + uniqueKey + "' from file '" + filename + "'", ACEStorage.Instance);
            return (false);
        }
    }

    /// <summary>
    /// Check if a value exists in the common storage file using the key specified. ACEStorage.HasValue("experience")
    /// </summary>
    public static bool HasValue(string valueKey)
    {
        return (HasValue(valueKey, ACEStorage.Instance, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Check if a value exists in the common storage file using the key and caller specified. ACEStorage.HasValue("experience", this)
    /// </summary>
    public static bool HasValue(string valueKey, object caller)
    {
        return (HasValue(valueKey, caller, ACEStorage.CommonStorageFilename));
    }

    /// <summary>
    /// Check if a value exists in the specified storage file using the key and caller specified. ACEStorage.HasValue("experience", this, "myFilename")
    /// </summary>
    public static bool HasValue(string valueKey, object caller, string filename)
    {
        // Generate unique key
        string uniqueKey = caller.GetType().Name;

        // Validate input
        if (!ValidateKeys(valueKey, uniqueKey, filename))
        {
            Debug.LogError("Can't save, invalid keys! ValueKey: " + valueKey + " UniqueKey: " + uniqueKey + " filename: " + filename);
            return (false);
        }

        Dictionary<string, object> table = null;
        if (TryGetTable(out table, filename, uniqueKey, false))
        {
            return (table.ContainsKey(valueKey));
        }

        return (false);
    }

    /// <summary>
    /// Forces a save/serialization of the storage
    /// </summary>
    public static void Save()
    {
        Debug.Log("Saving storage...", ACEStorage.Instance);
        DateTime startTime = DateTime.Now;

        m_FileNames = new string[m_StorageTable.Keys.Count];
        m_StorageTable.Keys.CopyTo(m_FileNames, 0);

        foreach (string file in m_FileNames)
        {
            NotifySavingListeners(file);

            Dictionary<string, object> data = (Dictionary<string, object>)(m_StorageTable[file]);
            WriteToFile(ref data, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + file);

            Debug.Log("Saved file: " + file, ACEStorage.Instance);
        }

        // Don't forget to save the file names
        WriteToFile(ref m_FileNames, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + "internal_files");
        Debug.Log("Storage saved! Time: " + (DateTime.Now - startTime).TotalMilliseconds + "ms \n" + ACEStorage.FolderPath, ACEStorage.Instance);
    }

    /// <summary>
    /// Forces a save/serialization of a file in the storage
    /// Returns false if the file (key) wasn't found in the storage or an error ocurred; true if the file exists and saving was initiated
    /// </summary>
    public static bool Save(string filename)
    {
        if (string.IsNullOrEmpty(filename))
        {
            Debug.LogError("A filename can't be null or empty!", ACEStorage.Instance);
            return (false);
        }

        Debug.Log("Saving file '" + filename + "'...", ACEStorage.Instance);
        DateTime startTime = DateTime.Now;

        if (m_StorageTable.ContainsKey(filename))
        {
            NotifySavingListeners(filename);

            Dictionary<string, object> data = (Dictionary<string, object>)(m_StorageTable[filename]);
            if (!WriteToFile(ref data, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + filename))
            {
                return (false);
            }

            Debug.Log("File saved! Time: " + (DateTime.Now - startTime).TotalMilliseconds + "ms \n" + ACEStorage.FolderPath + filename, ACEStorage.Instance);

            return (true);
        }
        else
        {
            Debug.LogError("File '" + filename + "' not saved! File not found in storage...", ACEStorage.Instance);
            return (false);
        }
    }

    /// <summary>
    /// Forces a load/deserialization of the storage
    /// </summary>
    private static void Load()
    {
        Debug.Log("Loading storage...", ACEStorage.Instance);
        DateTime startTime = DateTime.Now;

        // Clear loaded tables
        m_StorageTable.Clear();

        // Files should have been saved, load all file names first
        ReadFromFile(out m_FileNames, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + "internal_files");

        // Common file to empty dictionary (it'll be replaced by deserialization)
        Dictionary<string, object> data = null;
        if (ReadFromFile(out data, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + ACEStorage.CommonStorageFilename))
        {
            // Directly save to table, no need to call SetValue since no value will be created/changed
            m_StorageTable.Add(ACEStorage.CommonStorageFilename, data);

            if (!m_LoadedFiles.Add(CommonStorageFilename))
            {
                Debug.LogWarning("File '" + CommonStorageFilename + "' already loaded!", ACEStorage.Instance);
            }

            NotifyLoadedListeners(ACEStorage.CommonStorageFilename);
        }
        else
        {
            m_StorageTable.Add(ACEStorage.CommonStorageFilename, new Dictionary<string, object>());
        }
        
        // Load other files
        foreach (string filename in ACEStorage.Instance.m_FilesToAutoload)
        {
            if (ReadFromFile(out data, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + filename))
            {
                // Directly save to table, no need to call SetValue since no value will be created/changed
                m_StorageTable.Add(filename, data);

                if (!m_LoadedFiles.Add(filename))
                {
                    Debug.LogWarning("File '" + filename + "' already loaded!", ACEStorage.Instance);
                }

                Debug.Log("Loaded table from file: " + filename);
                NotifyLoadedListeners(filename);
            }
            else
            {
                Debug.LogWarning("Failed to autoload file: " + filename, ACEStorage.Instance);
            }
        }

        Debug.Log("Storage loaded! Time: " + (DateTime.Now - startTime).TotalMilliseconds + "ms \n" + ACEStorage.FolderPath, ACEStorage.Instance);
    }

    public static bool Load(string filename)
    {
        if (string.IsNullOrEmpty(filename))
        {
            Debug.LogError("A filename can't be null or empty!", ACEStorage.Instance);
            return (false);
        }

        Debug.Log("Loading file '" + filename + "'...", ACEStorage.Instance);

        if (m_LoadedFiles.Contains(filename))
        {
            Debug.LogWarning("File '" + filename + "' already loaded!", ACEStorage.Instance);
            return (false);
        }

        DateTime startTime = DateTime.Now;

        Dictionary<string, object> data = null;
        if (ReadFromFile(out data, ACEStorage.FolderPath + ACEStorage.FilenamePrefix + filename))
        {
            // Directly save to table, no need to call SetValue since no value will be created/changed
            if (m_StorageTable.ContainsKey(filename))
            {
                m_StorageTable[filename] = data;
            }
            else
            {
                m_StorageTable.Add(filename, data);
            }

            m_LoadedFiles.Add(filename);

            NotifyLoadedListeners(filename);

            Debug.Log("File loaded! Time: " + (DateTime.Now - startTime).TotalMilliseconds + "ms \n" + ACEStorage.FolderPath, ACEStorage.Instance);
            return (true);
        }
        else
        {
            Debug.LogWarning("Failed to load file '" + filename + "'!", ACEStorage.Instance);
            return (false);
        }
    }

    protected override void OnAwake()
    {
        if (m_LoadOnAwake)
        {
            Load();
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (!enabled)
        {
            return;
        }

        if (isPaused)
        {
            Save();
        }
    }

    private void OnApplicationQuit()
    {
        if (!enabled)
        {
            return;
        }

        Save();
    }
}
