namespace Renmevik.Library.Publishing.Resources
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class LibraryPublishingStrings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal LibraryPublishingStrings()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Renmevik.Library.Publishing.Resources.LibraryPublishingStrings", typeof(LibraryPublishingStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string IDS_ERROR_QUOTAWILLEXCEED
		{
			get
			{
				return ResourceManager.GetString("IDS_ERROR_QUOTAWILLEXCEED", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_BODYDOWNLOAD
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_BODYDOWNLOAD", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_BODYUPLOAD
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_BODYUPLOAD", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_MEDIACONV
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_MEDIACONV", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_MEDIACREATION
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_MEDIACREATION", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_MEDIADOWNLOAD
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_MEDIADOWNLOAD", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_MEDIAUPLOAD
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_MEDIAUPLOAD", resourceCulture);
			}
		}

		internal static string IDS_JOBNAME_UPLOADSETTINGSRET
		{
			get
			{
				return ResourceManager.GetString("IDS_JOBNAME_UPLOADSETTINGSRET", resourceCulture);
			}
		}
	}
}
