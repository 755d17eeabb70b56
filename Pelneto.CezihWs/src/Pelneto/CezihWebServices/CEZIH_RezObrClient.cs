namespace Pelneto.CezihWebServices {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void echoCompletedEventHandler(object sender, echoCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void uploadCompletedEventHandler(object sender, uploadCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchListaRezultataObradeListCompletedEventHandler(object sender, fetchListaRezultataObradeListCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchRezultatObradeCompletedEventHandler(object sender, fetchRezultatObradeCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void arhivirajRezultatObradeCompletedEventHandler(object sender, arhivirajRezultatObradeCompletedEventArgs e);
	
}
