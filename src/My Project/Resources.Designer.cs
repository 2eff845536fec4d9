namespace J2_Selling_Price_Margins_PI.My.Resources
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the plug-in's own resources in Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _ResourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_ResourceManager == null)
                {
                    _ResourceManager = new ResourceManager("J2_Selling_Price_Margins_PI.My_Project.Resources", typeof(Resources).Assembly);
                }
                return _ResourceManager;
            }
        }

        internal static Bitmap Selling_Price_Minimum_Margins
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Selling_Price_Minimum_Margins");
            }
        }
    }
}
