using System.Collections.Generic;

namespace Mit_ServicesUtils
{
    /// <summary>
    /// Named extra parameters passed to a service call.
    /// </summary>
    public class GenericParameters : Dictionary<string, object>
    {
        public string GetString(string key)
        {
            object value;
            return TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }
    }
}
