using System;

namespace SyreLia.Storage;

/// <summary>
/// Record of one update check or attempt for a program; FailCount and LastStatus carry state across
/// repeated attempts.
/// </summary>
public class UpdateHistoryDTO
{
  //The unique identifier for the DTO
  public string? Id { get; set; }

  //The timestamp of when the DTO was created
  public DateTime CreatedTs { get; set; }

  //The program associated with the update history
  public string? Program { get; set; }

  //The version of the program before the update
  public string? Version { get; set; }

  //The new version of the program after the update
  public string? NewVersion { get; set; }

  //The timestamp of the last check for updates
  public DateTime LastCheckTs { get; set; }

  //The result of the update
  public string? Result { get; set; }

  //The number of failed update attempts
  public int FailCount { get; set; }

  //The last status of the update
  public string? LastStatus { get; set; }

}
