using System.Resources;

namespace General
{
    /// <summary>
    /// The pages' messages, from the strings resource for the current UI culture.
    /// </summary>
    public class MultiLanguage
    {
        public static void GetResource(ref ResourceManager resourceManager)
        {
            resourceManager = new ResourceManager("General.Strings", typeof(MultiLanguage).Assembly);
        }
    }
}
