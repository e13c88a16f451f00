using System.Resources;

namespace ResXer {
    /// <summary>
    /// Stark typisierte Texte aus Resources.resx.
    /// </summary>
    internal static class Resources {
        static readonly ResourceManager resourceManager = new ResourceManager("ResXer.Resources", typeof(Resources).Assembly);

        internal static string About {
            get { return resourceManager.GetString("About"); }
        }

        internal static string AddMissingItemsQuestion {
            get { return resourceManager.GetString("AddMissingItemsQuestion"); }
        }

        internal static string Error {
            get { return resourceManager.GetString("Error"); }
        }

        internal static string FileNotFound {
            get { return resourceManager.GetString("FileNotFound"); }
        }

        internal static string KeyDuplicate {
            get { return resourceManager.GetString("KeyDuplicate"); }
        }

        internal static string KeyMissing {
            get { return resourceManager.GetString("KeyMissing"); }
        }

        internal static string Question {
            get { return resourceManager.GetString("Question"); }
        }

        internal static string SaveChanges {
            get { return resourceManager.GetString("SaveChanges"); }
        }

        internal static string SaveChangesToFile {
            get { return resourceManager.GetString("SaveChangesToFile"); }
        }
    }
}
