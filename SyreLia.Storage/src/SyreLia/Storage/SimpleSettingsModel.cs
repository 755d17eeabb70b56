using System;

namespace SyreLia.Storage;

/// <summary>
/// A named setting; the repositories match on Name, not on Id.
/// </summary>
public class SimpleSettingsModel
{
  //The unique identifier for the DTO
  public string? Id { get; set; }

  //The timestamp of when the DTO was created
  public DateTime CreatedTs { get; set; }

  //The timestamp of when the DTO was last updated
  public DateTime UpdatedTs { get; set; }

  //The name of the setting
  public string? Name { get; set; }

  //The value of the setting
  public string? Value { get; set; }


  //Optional note for the setting
  public string? Note { get; set; }

}
