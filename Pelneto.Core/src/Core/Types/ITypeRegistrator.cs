using System.Collections.ObjectModel;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Putem klase registrira tipove klasa
   /// </summary>
   public interface ITypeRegistrator<T>
   {
      /// <summary>
      /// A repeated key keeps its first value.
      /// </summary>
      void Register(string key, T type);

      /// <summary>
      /// Da li je ključ registriran?
      /// </summary>
      bool IsRegistered(string key);

      /// <summary>
      /// Da li je tip registriran?
      /// </summary>
      bool IsRegistered(T type);

      /// <summary>
      /// An unknown key gives default(T).
      /// </summary>
      T GetType(string key);

      /// <summary>
      /// Vraća listu registriranih tipova
      /// </summary>
      ReadOnlyCollection<T> GetRegisteredTypes();
   }
}
