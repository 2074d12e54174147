/*
 * Exposes fixed string keys for navigation bundles, including the clear-stack flag.
 */
using ACE.Navigation;

namespace ACE.Navigation
{
    public static class BundleKeys
    {
        public static string TransitionStack { get { return "TransitionStack"; } }
        public static string ClearStack { get { return "ClearStack"; } }
    }
}
