/*
 * Keeps a string-keyed map of values where the first registration of a key wins: later Register
 * calls for that key drop the new value without an error. GetType returns default for unknown
 * keys, and GetRegisteredTypes hands out a copy of the values wrapped read-only.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Pelneto.Core.Types
{
   /// <summary>
   /// Putem klase registrira tipove klasa
   /// </summary>
   public class TypeRegistrator<T> : ITypeRegistrator<T>
   {
      private readonly Dictionary<string, T> _registrator;

      public TypeRegistrator()
      {
         _registrator = new Dictionary<string, T>();
      }

      public void Register(string key, T type)
      {
         Pelneto.Extensions.Preconditions.CheckNotNull(key, nameof(key));
         if (!_registrator.ContainsKey(key))
         {
            _registrator.Add(key, type);
         }
      }

      public bool IsRegistered(string key)
      {
         Pelneto.Extensions.Preconditions.CheckNotNull(key, nameof(key));
         return _registrator.ContainsKey(key);
      }

      public bool IsRegistered(T type)
      {
         Pelneto.Extensions.Preconditions.CheckNotNull(type, nameof(type));
         // Looking up by value scans every entry with the type's default equality, so its cost
         // grows with the number registered.
         return _registrator.ContainsValue(type);
      }

      public T GetType(string key)
      {
         Pelneto.Extensions.Preconditions.CheckNotNull(key, nameof(key));
         if (!_registrator.TryGetValue(key, out var type))
         {
            return default;
         }

         return type;
      }

      /// <summary>
      /// Vraća listu registriranih tipova
      /// </summary>
      public ReadOnlyCollection<T> GetRegisteredTypes()
      {
         // The copy keeps the returned list unchanged by later Register calls.
         var ret = new List<T>(_registrator.Values);
         return ret.AsReadOnly();
      }
   }
}
