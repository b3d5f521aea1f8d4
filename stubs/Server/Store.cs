// Part of the back-office stand-in (see Program.cs): its in-memory data, loaded from seed/*.json.
using Newtonsoft.Json.Linq;

namespace Ranger.Server
{
    /// <summary>
    /// The back office's data: one JSON object whose top-level arrays are the collections
    /// (sessions, lots, storage jobs, ...), merged from every seed file.
    /// </summary>
    public class Store
    {
        public object Lock { get; } = new object();

        public JObject Data { get; } = new JObject();

        public static Store Load(string sFolder)
        {
            Store oStore = new Store();
            foreach (string sFile in Directory.GetFiles(sFolder, "*.json").OrderBy(f => f))
            {
                oStore.Data.Merge(JObject.Parse(File.ReadAllText(sFile)));
            }
            return oStore;
        }

        /// <summary>
        /// The named collection, created empty when the seed has none.
        /// </summary>
        public JArray Collection(string sName)
        {
            if (!(Data[sName] is JArray oArray))
            {
                Data[sName] = oArray = new JArray();
            }
            return oArray;
        }

        public JObject FindSession(long lSessionID)
        {
            return Collection("sessions").OfType<JObject>().FirstOrDefault(s => (long)s["SessionID"] == lSessionID);
        }

        /// <summary>
        /// The next free value of the id field in the collection.
        /// </summary>
        public long NextId(string sCollection, string sIdField)
        {
            return Collection(sCollection).OfType<JObject>().Select(o => (long?)o[sIdField] ?? 0).DefaultIfEmpty(0).Max() + 1;
        }
    }
}
