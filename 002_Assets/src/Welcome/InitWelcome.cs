namespace Welcome
{
	// TODO(boot): the title and boot flow.
	public static class InitWelcome
	{
		public static void Load()
		{
		}
	}

	public static class ResourceManager
	{
		public static int Version
		{
			get { return 0; }
		}

		public static void UpdateResources()
		{
		}
	}
}
