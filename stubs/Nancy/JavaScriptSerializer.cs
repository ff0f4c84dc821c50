// Stand-in for Nancy.Json's JavaScriptSerializer: hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Nancy.Json
{
    public class JavaScriptSerializer
    {
        public T Deserialize<T>(string input) => JsonConvert.DeserializeObject<T>(input);
    }
}
