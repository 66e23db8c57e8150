// Stand-in for the Unity engine host (UnityEngine), which is not rebuilt here.
namespace UnityEngine
{
    /// <summary>Base of engine objects; DestroyImmediate frees what the object holds.</summary>
    public abstract class Object
    {
        public static void DestroyImmediate(Object obj)
        {
            obj?.ReleaseResources();
        }

        /// <summary>Frees the object's data (e.g. a texture's pixels).</summary>
        protected abstract void ReleaseResources();
    }
}
