/*
 * Stores a banner ad id and starts loading a fresh banner each time it is asked to show.
 */
using Brarorix.Concept.Global.Ads;

namespace Brarorix.Concept.Global.Ads
{
    class AdMobBanner : AbstractAdMob
    {
        private readonly string id;

        public AdMobBanner(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Passing false returns without doing anything.
        /// </summary>
        public void Toggle(bool show)
        {
            if (show)
            {
                LoadNew();
            }
        }

        private void LoadNew()
        {
            
        }
    }
}
