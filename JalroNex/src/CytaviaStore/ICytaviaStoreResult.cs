namespace JalroNex.CytaviaStore;

using System;
using Pelneto.Core;

/// <summary>
/// Common shape of every CytaviaStore answer; ExitStatus 0 means success, any other value maps to
/// CytaviaExitStatus, so callers should check it before reading other members.
/// </summary>
public interface ICytaviaStoreResult {

	/// <summary>
	///  Verzija CytaviaStore protokola u JSON formatu
	///  da bi se izvršila odgovarajuća algoritam za serializaciju i deserializaciju.
	/// </summary>
	string ProtocolVersion { get; }

	/// <summary>
	/// Poruka o grešci
	/// </summary>
	string ErrorMessage { get; }

	/// <summary>
	/// Da li je sve bilo uredu:
	/// 0 - da, ostalo pogledaj u enumu CytaviaExitStatus
	/// </summary>
	CytaviaExitStatus ExitStatus { get; }

	/// <summary>
	/// Vreme odgovora CytaviaStore-a
	/// </summary>
	DateTimeOffset AnswerTs { get; }

	/// <summary>
	/// Ime programa
	/// </summary>
	string ProjectName { get; }

	/// <summary>
	/// Trenutna verzija instalirana na klijentu
	/// </summary>
	string CurrentVersion { get; }

	/// <summary>
	/// Tehnologija na koju se odnosi updejt sa CytaviaStore-a
	/// npr. Windows pokretan C# kodom pod .net framewokrom
	/// </summary>
	string TechnologyName { get; }

	/// <summary>
	/// Kreira ovakav objekat na bazi greške
	/// </summary>
	/// <param name="e">Exception, Inner exception iza toga</param>
	/// <param name="exitStatus">opet isti uzrok kao u E</param>
	/// <returns>objekat za jednostavan parsing</returns>
	ICytaviaStoreResult CreateFromException(Exception e, CytaviaExitStatus exitStatus);

	/// <summary>
	/// Parsira odgovor web servisa
	/// </summary>
	/// <param name="jsonGetVersionResult">stirng u JSON formatu</param>
	ICytaviaStoreResult Parse(string jsonGetVersionResult);
}
