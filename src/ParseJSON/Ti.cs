/*
 * Declares a three-member enumeration whose underlying values default to 0, 1 and 2.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ParseJSON
{
    public enum Ti
    {
        The00002,
        The00025,
        The1E06
    }
}
