// Part of the stand-in for the Unity engine: JSON of an object's serialized fields (public ones and
// those marked [SerializeField]), handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new AssetReferenceConverter() },
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            object result = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, result);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }

        /// <summary>
        /// A field that holds an asset reads a Resources path (a string) as that asset (a GameObject as its
        /// prefab), or the asset's own fields inline (an object, with
        /// its "name" if it has one); one that holds a component reads a Resources
        /// path as that prefab's component.
        /// </summary>
        private sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (typeof(Component).IsAssignableFrom(objectType))
                {
                    reader.Skip();
                    GameObject prefab = reader.TokenType == JsonToken.String ? Resources.Load<GameObject>((string)reader.Value) : null;
                    return prefab != null ? prefab.GetComponent(objectType) : null;
                }
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                if (reader.TokenType != JsonToken.StartObject)
                {
                    return null;
                }
                Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Load(reader);
                string json = data.ToString();
                Object asset;
                if (typeof(ScriptableObject).IsAssignableFrom(objectType))
                {
                    asset = ScriptableObject.CreateLoaded(objectType, json);
                }
                else
                {
                    asset = (Object)Activator.CreateInstance(objectType, true);
                    FromJsonOverwrite(json, asset);
                }
                // An inline asset may name itself, as an asset file is named by its path.
                asset.name = (string)data["name"];
                return asset;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>Fields as Unity serializes them: public or [SerializeField], not static, not [NonSerialized]; no properties.</summary>
        private sealed class SerializedFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                {
                    members.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly));
                }
                return members;
            }

            /// <summary>A serialized class without a parameterless constructor is built as Unity does, running no constructor.</summary>
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
