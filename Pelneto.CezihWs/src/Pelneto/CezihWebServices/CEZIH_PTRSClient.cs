namespace Pelneto.CezihWebServices {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchListaPacijenataListCompletedEventHandler(object sender, fetchListaPacijenataListCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchListaPacijenataZipCompletedEventHandler(object sender, fetchListaPacijenataZipCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchListaPacijenataLastZipCompletedEventHandler(object sender, fetchListaPacijenataLastZipCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchOtisliPacijentiListCompletedEventHandler(object sender, fetchOtisliPacijentiListCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchOtisliPacijentiCompletedEventHandler(object sender, fetchOtisliPacijentiCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void arhivirajOtisliPacijentiCompletedEventHandler(object sender, arhivirajOtisliPacijentiCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchListaEKartonaListCompletedEventHandler(object sender, fetchListaEKartonaListCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchEKartonCompletedEventHandler(object sender, fetchEKartonCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void arhivirajEKartonCompletedEventHandler(object sender, arhivirajEKartonCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchNeuspjesnoObradjeniRacuniCompletedEventHandler(object sender, fetchNeuspjesnoObradjeniRacuniCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchListaObavijestiListCompletedEventHandler(object sender, fetchListaObavijestiListCompletedEventArgs e);
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
	public delegate void fetchObavijestCompletedEventHandler(object sender, fetchObavijestCompletedEventArgs e);
	
}
