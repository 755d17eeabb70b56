namespace SolteVex.FileSystem
{
	/// <summary>
	/// Služi za brisanje privremenih i eventualnih stalnih datoteka i direktorija pri startu SolteVexa.
	/// </summary>
	public interface IStorageCleaner
	{
		/// <summary>
		/// Obavi ciščenje svih relevantnih datoteka.
		/// </summary>
		void Run();
	}
}
