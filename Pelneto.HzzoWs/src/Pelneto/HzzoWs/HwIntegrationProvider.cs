namespace Pelneto.HzzoWs;

public static class BisMessages
{
	public const string OpGetOsigInfoByMbo = "getOsigInfoByMbo";
	public const string OpGetOsigInfoByFlidId = "getOsigInfoByFlidId";
	public const string OpGetOsigInfoByNameSurnameBirthday = "getOsigInfoByNameSurnameBirthday";
	public const string OpGetOthers = "DohvatiOthers";
	public const string OpAutorizacijaOthers = "AutorizacijaOthers";
	public const string OpStornoOthers = "StornoOthers";
	public const string OpDohvatiOthersNaDan = "DohvatiOthersNaDan";
}

public static class DoctorMessages
{
	public const string OpQuit = "quit";
	public const string OpGetStats = "stats";
	public const string OpGetOsigInfoByMbo = "getOsigInfoByMbo";
	public const string OpGetOsigInfoByFlidId = "getOsigInfoByFlidId";
	public const string OpGetOsigInfoByNameSurnameBirthday = "getOsigInfoByNameSurnameBirthday";
	public const string OpCheckOrthopedicAid = "checkOrthopedicAid";
	public const string OpGetInfoGlavarina = "getInfoGlavarina";
	public const string OpGetOthers = "DohvatiOthers";
	public const string OpAutorizacijaOthers = "AutorizacijaOthers";
	public const string OpStornoOthers = "StornoOthers";
	public const string OpDohvatiOthersNaDan = "DohvatiOthersNaDan";
}

public static class PharmacyMessages
{
	public const string OpGetOsigInfoByMbo = "getOsigInfoByMbo";
	public const string OpGetOsigInfoByFlidId = "getOsigInfoByFlidId";
	public const string OpGetOthers = "DohvatiOthers";
	public const string OpAutorizacijaOthers = "AutorizacijaOthers";
	public const string OpStornoOthers = "StornoOthers";
	public const string OpDohvatiOthersNaDan = "DohvatiOthersNaDan";
}

public static class SkzzMessages
{
	public const string OpGetOsigInfoByMbo = "getOsigInfoByMbo";
	public const string OpGetOsigInfoByFlidId = "getOsigInfoByFlidId";
	public const string OpGetOthers = "DohvatiOthers";
	public const string OpAutorizacijaOthers = "AutorizacijaOthers";
	public const string OpStornoOthers = "StornoOthers";
	public const string OpDohvatiOthersNaDan = "DohvatiOthersNaDan";
}

/// <summary>
/// Interface that placing calls to the <c>HZZO.WS</c> service server operations based on
/// the message type received as a parameter.
/// </summary>
public interface IHzzoServiceWrapper
{
	/// <summary>
	/// Gets the result of <c>HZZO.WS</c> operation requested by the parameter
	/// <paramref name="messageType"/> and associated with another specified parameters.
	/// </summary>
	/// <param name="messageType"> Operation messge type.</param>
	/// <param name="messageElements"> Operation message parameters.</param>
	/// <returns>Operation result in the form of an <see cref="IHzzoWsResult"/> object.</returns>
	IHzzoWsResult GetAnswer(string messageType, string[] messageElements);
}

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void chosenDoctorCompletedEventHandler(object sender, chosenDoctorCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void infoGlavarinaCompletedEventHandler(object sender, infoGlavarinaCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void orthopedicAidCheckCompletedEventHandler(object sender, orthopedicAidCheckCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void osigInfoForBISCompletedEventHandler(object sender, osigInfoForBISCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void osigInfoForDoctorCompletedEventHandler(object sender, osigInfoForDoctorCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void osigInfoForPharmacyCompletedEventHandler(object sender, osigInfoForPharmacyCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
public delegate void osigInfoForSKZZCompletedEventHandler(object sender, osigInfoForSKZZCompletedEventArgs e);
