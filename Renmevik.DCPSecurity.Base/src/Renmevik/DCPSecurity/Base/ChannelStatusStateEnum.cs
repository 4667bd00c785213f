namespace Renmevik.DCPSecurity.Base
{
    public enum ChannelStatusStateEnum
    {
        OK,
        Expired,
        Overflow
    }
}
