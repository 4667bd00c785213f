namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// The versions of the Intel Media SDK found on the machine; none here, so both stay 0.
	/// </summary>
	public partial class IntelMediaSDKInfo
	{
		private void InitVersions()
		{
			m_initialized = true;
		}
	}
}
