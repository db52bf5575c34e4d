using System;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// A singleton kept on the device: its public fields are saved as JSON in a file named after the type
    /// under Application.persistentDataPath, read back on the first access to Instance.
    /// </summary>
    public class SavableSingleton<T> where T : SavableSingleton<T>, new()
    {
        private static T _instance;

        static SavableSingleton()
        {
            // float fields are written as JSON numbers that read back as double
            JsonMapper.RegisterImporter<double, float>(d => (float)d);
        }

        /// <summary>
        /// The saved copy, read on first access; a new T when none is saved or it can't be read.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Load();
                }
                return _instance;
            }
        }

        private static string filePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        private static T Load()
        {
            string path = filePath;
            if (File.Exists(path))
            {
                try
                {
                    T loaded = JsonMapper.ToObject<T>(File.ReadAllText(path));
                    if (loaded != null)
                    {
                        return loaded;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("SavableSingleton: " + path + " can't be read, defaults are used: " + e.Message);
                }
            }
            return new T();
        }

        /// <summary>
        /// Writes the public fields to the file.
        /// </summary>
        public void Save()
        {
            string path = filePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonMapper.ToJson(this));
            File.Copy(temp, path, true);
            File.Delete(temp);
        }

        /// <summary>
        /// Puts every public field back to its default (the value a new T has) and saves.
        /// </summary>
        public virtual void Reset()
        {
            T defaults = new T();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(this, field.GetValue(defaults));
                }
            }
            Save();
        }
    }
}
