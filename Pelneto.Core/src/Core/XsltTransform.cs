/*
 * Wraps XPath evaluation, node selection and XSLT transformation over System.Xml so that each call
 * reports problems as a failed Result carrying the message instead of throwing. The methods share
 * no state: each call compiles its own expression or stylesheet. Null documents and blank strings
 * are rejected with a failure before any parsing starts.
 */
using Pelneto.FailureHandling;
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Pelneto.Core
{
  public class XsltTransform
  {
    /// <summary>
    /// Izvrši read upit na dokumentu
    /// </summary>
    /// <typeparam name="T">XPathNavigator, XPathNodeIterator, string, bool ili double</typeparam>
    /// <param name="inputXml">Nepromijenjeni dokument</param>
    /// <param name="xpath">XPath izraz koji se izračunava na dokumentu</param>
    /// <returns>Rezultat izraza</returns>
    public Result<T> Evaluate<T>(XPathDocument inputXml, string xpath)
    {
      string source = "XsltTransform.Transform";

      if (inputXml == null)
      {
        return Result.Fail<T>(source + " inputXml je null");
      }
      if (string.IsNullOrWhiteSpace(xpath))
      {
        return Result.Fail<T>(source + " nije naveden xpath");
      }

      try
      {
        XPathNavigator xn = inputXml.CreateNavigator();
        XPathExpression expr = xn.Compile(xpath);

        // Evaluate returns a boxed object whose type depends on the expression, so T must match it
        // exactly: "count(//a)" yields a double, and asking for int makes the cast throw, which
        // the catch turns into a failure.
        return Result.Ok<T>((T)xn.Evaluate(expr));
      }
      catch (Exception ex)
      {
        return Result.Fail<T>(source + " " + ex.Message);
      }
    }

    /// <summary>
    /// Izvrši transformaciju na dokumentu
    /// </summary>
    /// <param name="xml">Nepromijenjeni dokument</param>
    /// <param name="xsl">Xslt transformacija koja se primjenjuje na xml dokumentu</param>
    /// <returns>Transformirani xml dokument</returns>
    public Result<string> Transform(string xml, string xsl)
    {
      string source = "XsltTransform.Transform";

      if (string.IsNullOrWhiteSpace(xml))
      {
        return Result.Fail<string>(source + " nije naveden xml");
      }
      if (string.IsNullOrWhiteSpace(xsl))
      {
        return Result.Fail<string>(source + " nije naveden xsl");
      }

      try
      {
        XslCompiledTransform xslTransform = new XslCompiledTransform();
        // The stylesheet reader has its XmlResolver set to null, so it resolves no external
        // resources while the stylesheet is read, and the input document below is read the same
        // way.
        using (StringReader xslStringReader = new StringReader(xsl))
        using (XmlTextEncoder encoder = new XmlTextEncoder(xslStringReader, true, false))
        using (XmlReader xslReader = XmlReader.Create(encoder, new XmlReaderSettings { XmlResolver = null }))
        {
          xslTransform.Load(xslReader);

          using (StringReader xmlStringReader = new StringReader(xml))
          using (XmlTextEncoder xmlEncoder = new XmlTextEncoder(xmlStringReader, true, false))
          using (XmlReader xmlReader = XmlReader.Create(xmlEncoder, new XmlReaderSettings { XmlResolver = null }))
          using (StringWriter writer = new StringWriter())
          {
            // No argument list is passed, so the stylesheet runs without parameters or extension
            // objects, and the whole output is buffered in memory before it is returned as a
            // string.
            xslTransform.Transform(new XPathDocument(xmlReader), null, writer);

            return Result.Ok<string>(writer.ToString());
          }
        }
      }
      catch (Exception ex)
      {
        return Result.Fail<string>(source + " " + ex.Message);
      }
    }

    /// <summary>
    /// Izvrši transformaciju na dokumentu
    /// </summary>
    /// <param name="xmlFile">Nepromijenjeni dokument</param>
    /// <param name="xslFile">Popis xslt transfomacija koje se primjenjuju na prvom xml dokumentu</param>
    /// <param name="resultFile">Datoteka u koju se sprema rezultat</param>
    /// <returns>Result</returns>
    public Result Transform(string xmlFile, string xslFile, string resultFile)
    {
      string source = "XsltTransform.Transform";

      if (string.IsNullOrWhiteSpace(xmlFile))
      {
        return Result.Fail(source + " nije naveden xmlFile");
      }
      if (string.IsNullOrWhiteSpace(xslFile))
      {
        return Result.Fail(source + " nije naveden xslFile");
      }
      if (string.IsNullOrWhiteSpace(resultFile))
      {
        return Result.Fail(source + " nije naveden resultFile");
      }

      try
      {
        XslCompiledTransform xslTransform = new XslCompiledTransform();
        xslTransform.Load(xslFile);

        // FileMode.Create creates or truncates the result file before the input document is
        // parsed, so a failure while reading the input or transforming still leaves that file
        // emptied or partly written.
        using (FileStream result = new FileStream(resultFile, FileMode.Create))
        {
          XPathDocument orginalInput = new XPathDocument(xmlFile);
          xslTransform.Transform(orginalInput, null, result);
        }

        return Result.Ok();
      }
      catch (Exception ex)
      {
        return Result.Fail(source + " " + ex.Message);
      }
    }

    /// <summary>
    /// Izvrši select upit na dokumentu
    /// </summary>
    /// <param name="inputXml">Nepromijenjeni dokument</param>
    /// <param name="xpath">XPath izraz za odabir čvorova</param>
    /// <returns>XPathNodeIterator</returns>
    public Result<XPathNodeIterator> Select(XPathDocument inputXml, string xpath, XmlNamespaceManager mngr = null)
    {
      string source = "XsltTransform.Transform";

      if (inputXml == null)
      {
        return Result.Fail<XPathNodeIterator>(source + " inputXml je null");
      }
      if (string.IsNullOrWhiteSpace(xpath))
      {
        return Result.Fail<XPathNodeIterator>(source + " nije naveden xpath");
      }

      try
      {
        XPathNavigator xn = inputXml.CreateNavigator();
        XPathExpression expr = xn.Compile(xpath);
        // Without a manager, a prefixed name in the expression cannot be resolved and the
        // selection fails; the manager maps those prefixes to namespace URIs.
        if (mngr != null)
        {
          expr.SetContext(mngr);
        }

        // The iterator is returned without being walked, so nodes are visited only as the caller
        // moves it, outside this try block.
        return Result.Ok<XPathNodeIterator>(xn.Select(expr));
      }
      catch (Exception ex)
      {
        return Result.Fail<XPathNodeIterator>(source + " " + ex.Message);
      }
    }
  }
}
