namespace Renmevik.DCPSecurity.Base
{
    public enum ChannelTypeEnum
    {
        StandardChannel,
        PremiumChannel
    }
}
