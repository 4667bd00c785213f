namespace Renmevik.Component.MiriRia
{
    public delegate void VoidDelegate();
}
