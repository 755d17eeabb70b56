using System;

namespace Pelneto.Registry
{
    /// <summary>
    /// Objekt iznimke kruga Registry
    /// </summary>
    [Serializable]
	    public class RegistryException : System.SystemException
	    {
        /// <summary>
        /// Default konstruktor klase RegistryException
        /// </summary>
	        public RegistryException()
	        {
	        }

        /// <summary>
        /// Konstruktor klase RegistryException uz navođenje poruke
        /// </summary>
        /// <param name="message">Poruka iznimke</param>
        public RegistryException(string message) : base(message)
	        {
	        }

	        /// <summary>
	        /// Konstruktor klase RegistryException uz navođenje poruke i inner exception
	        /// </summary>
	        /// <param name="message">Poruka iznimke</param>
	        /// <param name="ex">Inner exception</param>
	        public RegistryException(string message, Exception ex) : base(message, ex)
	        {
	        }
        }
    }
