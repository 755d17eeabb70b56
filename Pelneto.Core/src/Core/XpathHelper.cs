/*
 * Parses XML once into a root element with a namespace manager, then runs XPath queries against
 * that root using the prefixes registered at load time. Load must succeed before
 * XPathSelectElements, because the query reads both stored fields, and every error comes back as a
 * failed Result instead of an exception.
 */
using Pelneto.FailureHandling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pelneto.Core
{
  public class XpathHelper
  {
    private XElement _root;
    private XmlNamespaceManager _namespaceManager;

    public Result Load(string xml, string addDefaultNamespaceAs = "", Dictionary<string, string> namespaces = null)
    {
      if (string.IsNullOrWhiteSpace(xml))
      {
        return Result.Fail("XpathHelper.Load xml empty");
      }

      XmlReader reader = XmlReader.Create(new StringReader(xml));

      return Load(reader, addDefaultNamespaceAs, namespaces);
    }

    public Result Load(XmlReader reader, string addDefaultNamespaceAs = "", Dictionary<string, string> namespaces = null)
    {
      try
      {
        _root = XElement.Load(reader);
      }
      catch (Exception ex)
      {
        return Result.Fail("XpathHelper.Load " + ex.Message);
      }

      // The manager is built from the reader's name table after parsing, so its prefixes use the
      // same name table as this document.
      _namespaceManager = new XmlNamespaceManager(reader.NameTable);
      _namespaceManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
      if (!string.IsNullOrWhiteSpace(addDefaultNamespaceAs))
      {
        // XPath 1.0 has no default namespace, so elements in the root's default namespace can only
        // be matched through this prefix; with prefix "d", "//d:item" matches unprefixed item
        // elements.
        _namespaceManager.AddNamespace(addDefaultNamespaceAs, _root.Name.NamespaceName);
      }
      if (namespaces != null)
      {
        foreach (string prefix in namespaces.Keys)
        {
          _namespaceManager.AddNamespace(prefix, namespaces[prefix]);
        }
      }

      return Result.Ok();
    }

    public Result<IEnumerable<XElement>> XPathSelectElements(string expression)
    {
      try
      {
        return Result.Ok(_root.XPathSelectElements(expression, _namespaceManager));
      }
      catch (Exception ex)
      {
        return Result.Fail<IEnumerable<XElement>>("XpathHelper.XPathSelectElements(" + expression + ") " + ex.Message);
      }
    }
  }
}
