/*
 * Wraps Json.NET with a contract resolver that chooses fields by Unity's serialization rules.
 * Saved data and tables then load by the same field rules whichever path they take. Single objects
 * and lists go through JsonConvert with shared settings. Table arrays are first parsed to a
 * JArray, then turned either into a dictionary keyed by one column or into one object whose fields
 * are set row by row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

// JsonUtility 와 같은 규칙: public 필드 + [SerializeField] 필드, 프로퍼티/[NonSerialized] 제외
public static class WTJson
{
    class UnityContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Members come only from GetFields, so properties are never serialized.
        /// </summary>
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return GetFields(objectType).ConvertAll(x => (MemberInfo)x);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Forcing both flags lets non-public [SerializeField] fields be read and written,
            // which the default resolver would leave inaccessible.
            property.Readable = true;
            property.Writable = true;
            return property;
        }
    }

    static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
    {
        ContractResolver = new UnityContractResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        DateParseHandling = DateParseHandling.None,
    };
    static readonly JsonSerializer _serializer = JsonSerializer.Create(_settings);

    // 상속받은 필드 포함 (부모 먼저)
    static List<FieldInfo> GetFields(Type type)
    {
        List<FieldInfo> lst = new List<FieldInfo>();
        // Fields are collected from the derived class upward, so a name already taken by a derived
        // class hides any base field of the same name.
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            List<FieldInfo> lstLevel = new List<FieldInfo>();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // readonly fields cannot be assigned after construction, so they are skipped
                // together with [NonSerialized] ones.
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    continue;
                }
                if (f.IsPublic == false && f.IsDefined(typeof(SerializeField), true) == false)
                {
                    continue;
                }
                if (lst.Exists(x => x.Name == f.Name))
                {
                    continue;
                }
                lstLevel.Add(f);
            }
            lst.InsertRange(0, lstLevel);
        }
        return lst;
    }

    static JArray ParseArray(string text)
    {
        using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
        {
            // Keeps date-like text as plain strings during the raw parse as well.
            reader.DateParseHandling = DateParseHandling.None;
            return JArray.Load(reader);
        }
    }

    public static List<T> FromJsonList<T>(string text)
    {
        List<T> lst = JsonConvert.DeserializeObject<List<T>>(text, _settings);
        // A null result, such as for the text "null", becomes an empty list, so callers never
        // receive null.
        return lst ?? new List<T>();
    }

    // keyField 값을 키로 (파일 순서대로)
    public static Dictionary<K, V> FromJsonDic<K, V>(string text, string keyField)
    {
        Dictionary<K, V> dic = new Dictionary<K, V>();
        foreach (JToken row in ParseArray(text))
        {
            // Each row must carry keyField. A later row with the same key overwrites the earlier
            // one.
            K key = row[keyField].ToObject<K>(_serializer);
            dic[key] = row.ToObject<V>(_serializer);
        }
        return dic;
    }

    // [{"key": "필드이름", "value": "값"}, ...]
    public static T FromJsonKeyValue<T>(string text) where T : new()
    {
        // Boxing to object lets FieldInfo.SetValue change the same instance even when T is a
        // struct.
        object o = new T();
        List<FieldInfo> fields = GetFields(typeof(T));
        foreach (JToken row in ParseArray(text))
        {
            // Unknown keys are logged and skipped instead of failing the load. Fields absent from
            // the text keep the values that new T() gave them.
            string key = (string)row["key"];
            FieldInfo field = fields.Find(x => x.Name == key);
            if (field == null)
            {
                WTLog.LogError("WTJson.FromJsonKeyValue unknown key:" + key);
                continue;
            }
            field.SetValue(o, row["value"].ToObject(field.FieldType, _serializer));
        }
        return (T)o;
    }

    public static string ToJson(object o)
    {
        return JsonConvert.SerializeObject(o, _settings);
    }

    public static T FromJson<T>(string text)
    {
        return JsonConvert.DeserializeObject<T>(text, _settings);
    }
}
