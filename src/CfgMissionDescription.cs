/// <summary>
/// Holds mission title and description pairs, built from JSON text by JsonDeserialize.
/// </summary>
public struct CfgMissionDescription
{
    public Info[] mInfos;

    public struct Info
    {
        public string mTitle;
        public string mDescription;
    }

    public static CfgMissionDescription JsonDeserialize(string json)
    {
        // Public fields bind to JSON members by name; unmatched JSON members are ignored by
        // default.
        return Newtonsoft.Json.JsonConvert.DeserializeObject<CfgMissionDescription>(json);
    }
}
