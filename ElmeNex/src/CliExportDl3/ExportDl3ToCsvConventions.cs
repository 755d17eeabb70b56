/*
 * Constant strings that fix the smartcards.csv export: its file name, its ten-column header, and
 * the fixed dates and number that ExportDl3Manager writes into every row.
 */
namespace ElmeNex.CliExportDl3
{
  public class ExportDl3ToCsvConventions
  {
    public const string ExportFileExtension = ".csv";
    public const string SmartCardsFileName = "smartcards.csv";

    public const string SmartCardsTopRow =
      "owner,card_expiration_date,card_valid_from,card_valid_to,user_id,card_id,card_pin,card_name,card_surname,card_hzzo_number";

    public const string MinDateTime = "2000-01-01 00:00:00+00:00";
    public const string MaxDateTime = "2099-12-31 23:59:59+00:00";
    public const string UnknownCardHzzoNumber = "000000000";

    public ExportDl3ToCsvConventions()
    {
    }
  }
}
