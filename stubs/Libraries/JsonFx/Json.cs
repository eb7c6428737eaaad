// Stand-in for JsonFx.Json (JsonFx 1.x): JsonWriter/JsonReader hand the work to Newtonsoft.Json, with public fields and properties, [JsonName] renames and enums by name, as JsonFx does.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Class)]
	public class JsonNameAttribute : Attribute
	{
		public string Name { get; }
		public JsonNameAttribute(string name) { Name = name; }
	}

	public class JsonReaderSettings
	{
	}

	class JsonFxContractResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			JsonNameAttribute rename = member.GetCustomAttribute<JsonNameAttribute>();
			if (rename != null) property.PropertyName = rename.Name;
			return property;
		}
	}

	static class JsonFxSettings
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new JsonFxContractResolver(),
			Converters = { new StringEnumConverter() },
		};
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonFxSettings.Settings); }
	}

	public class JsonReader
	{
		readonly string input;

		public JsonReader(string input) { this.input = input; }
		/// <summary>
		/// The settings are ignored in this stub, while JsonFx applies them when it reads.
		/// </summary>
		public JsonReader(string input, JsonReaderSettings settings) { this.input = input; }

		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings); }

		public object Deserialize(Type type) { return JsonConvert.DeserializeObject(input, type, JsonFxSettings.Settings); }

		public void PopulateObject(object target) { JsonConvert.PopulateObject(input, target, JsonFxSettings.Settings); }
	}
}
