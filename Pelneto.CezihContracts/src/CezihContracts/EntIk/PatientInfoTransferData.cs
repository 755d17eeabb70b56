/*
 * An immutable holder for an IK message id, its answer id, and a patient's GIP and Mbo, all set
 * once by the constructor.
 */
namespace CezihContracts.EntIk;
public class PatientInfoTransferData
{
    public string IkMessageId { get; }
    public string IkAnswerId { get; }
    public string GIP { get; }
    public string Mbo { get; }

    public PatientInfoTransferData(string ikMessageId, string ikAnswerId, string gip, string mbo)
    {
        this.IkMessageId = ikMessageId;
        this.IkAnswerId = ikAnswerId;
        this.GIP = gip;
        this.Mbo = mbo;
    }
}
