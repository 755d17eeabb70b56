using System;

namespace SyreLia.Storage;

/// <summary>
/// Plain record of one program run; Id, CreatedTs and StartTs are separate fields, so the record's
/// creation time need not equal the run start.
/// </summary>
public class RunHistoryDTO
{
  //The unique identifier for the DTO
  public string? Id { get; set; }

  //The timestamp of when the DTO was created
  public DateTime CreatedTs { get; set; }

  //The program associated with the run history
  public string? Program { get; set; }

  //The version of the program
  public string? Version { get; set; }

  //The timestamp of when the run started
  public DateTime StartTs { get; set; }

  //The result of the run
  public string? Result { get; set; }

}
