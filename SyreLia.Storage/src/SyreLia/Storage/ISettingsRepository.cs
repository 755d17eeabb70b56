using Pelneto.FailureHandling;
using Pelneto.Storage;
using System;
using System.Threading.Tasks;

namespace SyreLia.Storage
{
  /// <summary>
  /// Name-keyed settings store built on IRepositorySimple.
  /// </summary>
  public interface ISettingsRepository : IRepositorySimple
  {
    Task<Result> SaveSimpleSettingsAsync(SimpleSettingsModel settingsDTO);
    Task<Result<SimpleSettingsModel>> ReadSimpleSettingsAsync(string name);
    Task<string> ReadSimpleValueAsync(string name);
    Task<Result> WriteSimpleValueAsync(string name, string value, string? note = null);

    /***
     * newValue plus (optional) functions that decide how to
     * modify the existing value or the whole setting
     */
    Task<Result> ModifySimpleSettingsAsync(string name, string? newValue = null, string? newNote = null, Func<string?, string?>? updateValueFunc = null, Func<SimpleSettingsModel, SimpleSettingsModel>? updateSettingFunc = null);
  }
}
