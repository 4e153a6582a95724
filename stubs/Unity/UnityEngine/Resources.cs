// Stand-in for Unity's Resources: art is a blank placeholder sprite named after what it shows.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return typeof(T) == typeof(Sprite) ? (T)(Object)new Sprite(System.IO.Path.GetFileName(path)) : null;
        }
    }
}
