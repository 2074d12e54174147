/*
 * Social invite event whose value is friendsCount, under the given network type.
 */
namespace DrariNia.Social
{
    public class Invite : ACEGAEvent
    {
        public Invite(Network type, int friendsCount)
        {
            SetHierarchy(friendsCount, type);
        }
    }
}
