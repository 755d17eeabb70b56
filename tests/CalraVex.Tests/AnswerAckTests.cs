/*
 * Writes the same message and answer into an older partition and into the current one,
 * acknowledges them with an AnswerAck whose ClientStore names the older partition, and then checks
 * that only that partition dropped them from its unsent lists.
 */
using System;
using System.IO;
using System.Linq;
using CezihClient;
using CezihClient.FenmeNex;
using CezihClient.Infrastructure.Storage;
using CezihContracts;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using Pelneto.Log;
using Xunit;

namespace CalraVex.Tests
{
  public class AnswerAckTests
  {
    /// <summary>
    /// An AnswerAck names the partition (ClientStore) its answer was published from: the answer and
    /// its message are marked there, not in the month that is open now.
    /// </summary>
    [Fact]
    public void AnAckMarksTheAnswerInThePartitionItsClientStoreNames()
    {
      // A fresh folder per run keeps the storage files of separate runs apart; the finally block
      // deletes it even when an assertion fails.
      var data = Path.Combine(Path.GetTempPath(), "calravex-ack-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(data);
      try
      {
        var storage = new StorageManager("25.03.01", new NullLogger(), data, CallCentre.StorageFilePrefix, CallCentre.StorageFilePrefix, CallCentre.StorageEncrypted);
        // Init has to succeed before GetRepository or CurrentRepository is used.
        Assert.True(storage.Init());
        const string january = "20260101--20260201";
        var older = storage.GetRepository(january);
        // Both repositories get identical rows, so only ClientStore can decide where the ack
        // lands; marking the current partition instead would flip all four assertions below.
        foreach (var repo in new[] { older, storage.CurrentRepository })
        {
          Assert.True(repo.WriteMessage(new CezihMessageEntity("s1", "2026-01-10 10:00:00", "<a/>", CezihMessage.IzvjesceOPosjetuLijecnikuOpceMedicine)));
          // SentMessage ties IK id "ik1" to message "s1"; the answer written next carries that IK
          // id, so each repository holds one pending answer and one unsent IK id.
          Assert.True(repo.SentMessage("s1", "ik1"));
          Assert.True(repo.WriteAnswer(new AnswerTransferData((int)CezihAnswer.OdgovorNaSlanjeObrasca, "ik1", "ans1", "s1")));
        }

        new AnswerAckHandler(storage, new NullLogger()).AnswerAcknowledged(new AnswerAck { IkMessageId = "ik1", IkAnswerId = "ans1", ClientStore = january });

        Assert.Empty(older.FindUnsentAnswers());
        Assert.Empty(older.FindUnsentIkMsgIds());
        // Single also proves the current partition still holds exactly one of each.
        Assert.Equal("ans1", storage.CurrentRepository.FindUnsentAnswers().Single().IkAnswerId);
        Assert.Equal("ik1", storage.CurrentRepository.FindUnsentIkMsgIds().Single().IkMsgId);
      }
      finally
      {
        Directory.Delete(data, true);
      }
    }
  }
}
