// Stand-in for the program's hidden string store, which this repository does not hold.
// It decodes nothing and holds no text: each id comes back as a marker, "#" and the id,
// so that screens built from these strings show which entry they would have read.
namespace EmbeddedResources
{
    public static class Lookup
    {
        public static string GetString(int id)
        {
            return "#" + id;
        }
    }
}
