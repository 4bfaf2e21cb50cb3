/*
 * Wraps Newtonsoft.Json with the same resolver and type settings in both directions, so
 * Deserialize can read back the type hints that Serialize writes. Only output indentation varies,
 * controlled by IndentSerialization. Each call builds fresh settings, so changing
 * IndentSerialization affects the next Serialize.
 */
namespace VALROVIA.Persistence {
    public class JsonSerializor : ISerializor<string> {
        public bool IndentSerialization = false;

        public string Serialize(object _obj) {
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            Newtonsoft.Json.Serialization.DefaultContractResolver contractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();
            // Adding NonPublic widens the members the resolver considers to include non-public
            // fields and properties.
            contractResolver.DefaultMembersSearchFlags |= System.Reflection.BindingFlags.NonPublic;

            settings.ContractResolver = contractResolver;
            // TypeNameHandling.Auto writes a $type entry only where the runtime type differs from
            // the declared one, which lets derived objects round-trip.
            settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto;
            Newtonsoft.Json.Formatting format = IndentSerialization == true ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None;

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(_obj, format, settings);

            return json;
        }

        public U Deserialize<U>(string _serialData) {
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            Newtonsoft.Json.Serialization.DefaultContractResolver contractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();
            contractResolver.DefaultMembersSearchFlags |= System.Reflection.BindingFlags.NonPublic;

            settings.ContractResolver = contractResolver;
            settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto;
            U res = Newtonsoft.Json.JsonConvert.DeserializeObject<U>(_serialData, settings);

            return res;
        }
    }
}
