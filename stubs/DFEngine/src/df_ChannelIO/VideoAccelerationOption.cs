/*
 * Stand-in for the native DF media engine (see README): where video is decoded and encoded. The
 * stand-in always works in software.
 */
namespace df_ChannelIO
{
    public enum VideoAccelerationOption
    {
        Software = 0,
        Hardware = 1
    }
}
