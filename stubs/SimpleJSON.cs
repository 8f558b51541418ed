// Stand-in for the SimpleJSON parser: hands on to Newtonsoft.Json. Parsing empty text gives null and null
// text throws; a missing key gives a node whose values are 0.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) => aJSON.Length == 0 ? null : new JSONNode(JToken.Parse(aJSON));
	}

	public class JSONNode
	{
		readonly JToken token;
		internal JSONNode(JToken token) => this.token = token;

		public JSONNode this[string aKey] => new JSONNode((token as JObject)?[aKey]);
		public int AsInt => (int)AsFloat;
		public float AsFloat => token is JValue v && float.TryParse(v.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 0f;
	}
}
