using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Pelneto.Extensions;

namespace Pelneto.Exceptions
{
    /// <summary>Get the type and message from the given exception.</summary>
    public class ExceptionXElement : XElement
    {
        /// <summary>This is the default constructor.</summary>
        /// <param name="exception">
        /// <para>The exception you want to get it parsed into an XElement.</para>
        /// <para>Injecting an exception such as:</para>
        /// <para><code>new ArgumentException("This is the default message.", "param1")</code></para>
        /// <para>the resulting XElement will be:</para>
        /// <para><code>&lt;System.ArgumentException&gt;</code></para>
        /// <para><code>    &lt;Message&gt;This is the default message.&lt;/Message&gt;</code></para>
        /// <para><code>    &lt;StackTrace /&gt;</code></para>
        /// <para><code>    &lt;Data&gt;</code></para>
        /// <para><code>        &lt;ParamName&gt;param1&lt;/ParamName&gt;</code></para>
        /// <para><code>    &lt;/Data&gt;</code></para>
        /// <para><code>&lt;/System.ArgumentException&gt;</code></para>
        /// </param>
        public ExceptionXElement(Exception exception) : this(exception, false) { }

        /// <summary>Parses the exception, optionally omitting the stack trace.</summary>
        /// <param name="exception">
        /// <para>The exception you want to get it parsed into an XElement.</para>
        /// <para>Injecting an exception such as:</para>
        /// <para><code>new ArgumentException("This is the default message.", "param1")</code></para>
        /// <para>the resulting XElement will be:</para>
        /// <para><code>&lt;System.ArgumentException&gt;</code></para>
        /// <para><code>    &lt;Message&gt;This is the default message.&lt;/Message&gt;</code></para>
        /// <para><code>    &lt;StackTrace /&gt;</code></para>
        /// <para><code>    &lt;Data&gt;</code></para>
        /// <para><code>        &lt;ParamName&gt;param1&lt;/ParamName&gt;</code></para>
        /// <para><code>    &lt;/Data&gt;</code></para>
        /// <para><code>&lt;/System.ArgumentException&gt;</code></para>
        /// </param>
        /// <param name="omitStackTrace">Omit the stack trace from the exception.</param>
        public ExceptionXElement(Exception exception, bool omitStackTrace)
            : base(new Func<XElement>(() =>
            {
                //Check for null exception.
                exception.CheckNotNull("exception");

                //1. Get the exception type.
                XElement result = new XElement(XmlConvert.EncodeLocalName(exception.GetType().ToString()));

                //2. Add the Message element, if any.
                if (exception.Message != null)
                    result.Add(new XElement("Message", exception.Message));

                //3. Add the StackTrace elements, if any.
                if (!omitStackTrace && exception.StackTrace != null)
                    result.Add(new XElement("StackTrace",
                        from frame in exception.StackTrace.Split('\n')
                        let prettierFrame = frame.Substring(6).Trim()
                        select new XElement("Frame", prettierFrame)));

                //4. Add the Data, if any.
                if (exception.Data.Count > 0)
                    result.Add(new XElement("Data",
                        from entry in exception.Data.Cast<DictionaryEntry>()
                        let key = XmlConvert.EncodeLocalName(entry.Key.ToString())
                        let value = entry.Value == null ? "null" : entry.Value.ToString() //Value can be of any type.
                        select new XElement(key, value)));

                //5. Add the inner exceptions, if any.
                if (exception.InnerException != null)
                    result.Add(new ExceptionXElement(exception.InnerException, omitStackTrace));

                //Done
                return result;
            }).Invoke()) { }
    }

}
