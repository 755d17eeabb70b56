namespace ElmeNex
{
	/// <summary>
	/// ElmeNex cli parameter definitions.
	/// </summary>
	public static class ConfigConvention
	{
		/// <summary>
		/// RefreshDl3VerbString.
		/// </summary>
		public const string RefreshDl3VerbString = "refresh_dl3";

		/// <summary>
		/// ChangeDl3VerbString.
		/// </summary>
		public const string ChangeDl3VerbString = "change";

		/// <summary>
		/// SetDl3VerbString.
		/// </summary>
		public const string SetDl3VerbString = "set_dl3";

		/// <summary>
		/// ExportDl3VerbString.
		/// </summary>
		public const string ExportDl3VerbString = "export_dl3";

		/// <summary>
		/// DefaultServer.
		/// </summary>
		public const string DefaultServer = "192.168.122.1";

		/// <summary>
		/// DefaultPort.
		/// </summary>
		public const string DefaultPort = "5672";

		/// <summary>
		/// DefaultPin.
		/// </summary>
		public const string DefaultPin = "12345";

		/// <summary>
		/// DefaultFenmeNexVHost.
		/// </summary>
		public const string DefaultFenmeNexVHost = "fenmenex_control";

		/// <summary>
		/// DefaultSolteVexVHost.
		/// </summary>
		public const string DefaultSolteVexVHost = "soltevex";

		/// <summary>
		/// DefaultFenmeNexWsVHost.
		/// </summary>
		public const string DefaultFenmeNexWsVHost = "fenmenex_ws";

		/// <summary>
		/// DefaultCytaviaZdravljeVHost.
		/// </summary>
		public const string DefaultCytaviaZdravljeVHost = "cytavia_zdravlje";

		/// <summary>
		/// DefaultBrasaVelVHost.
		/// </summary>
		public const string DefaultBrasaVelVHost = "brasavel";

		/// <summary>
		/// DefaultCytaviaJaldenoVHost.
		/// </summary>
		public const string DefaultCytaviaJaldenoVHost = "cytavia_jaldeno";

		/// <summary>
		/// DefaultCytaviaHzzoWsVHostPrefix.
		/// </summary>
		public const string DefaultCytaviaHzzoWsVHostPrefix = "hzzows.";

		/// <summary>
		/// Delimiter between CytaviaHzzoWsVHostPrefix and HostName.
		/// </summary>
		public const string CytaviaHzzoWsVHostDelimiter = ".";

		/// <summary>
		/// DefaultNewPasswordLength=32.
		/// </summary>
		public const int DefaultNewPasswordLength = 32;
	}
}
