namespace Brarovo.Plugin.DiscountSystem.Properties
{
    using System.Resources;

    /// <summary>The plug-in's strings, from Resources.resx.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Brarovo.Plugin.DiscountSystem.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string NameMustBeNotEmpty
        {
            get { return ResourceManager.GetString("NameMustBeNotEmpty"); }
        }

        internal static string ShortNameMustBeNotEmpty
        {
            get { return ResourceManager.GetString("ShortNameMustBeNotEmpty"); }
        }

        internal static string DiscountInCategoryNone
        {
            get { return ResourceManager.GetString("DiscountInCategoryNone"); }
        }

        internal static string DiscountInCategoryDiscount
        {
            get { return ResourceManager.GetString("DiscountInCategoryDiscount"); }
        }

        internal static string DiscountInCategoryCharge
        {
            get { return ResourceManager.GetString("DiscountInCategoryCharge"); }
        }
    }
}
