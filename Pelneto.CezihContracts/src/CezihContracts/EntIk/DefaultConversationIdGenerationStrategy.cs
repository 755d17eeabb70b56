/*
 * Produces message and answer ids as independent, freshly generated random GUIDs in default
 * 36-character hyphenated form.
 */
using System;
namespace CezihContracts.EntIk;
public class DefaultConversationIdGenerationStrategy : IConversationIdGenerationStrategy
{
    public string GetMessageId()
    {
        return Guid.NewGuid().ToString();
    }
    
    public string GetAnswerId()
    {
        return Guid.NewGuid().ToString();
    }
}
