/*
 * Turns a stored event DTO into an upload report DTO and returns the outcome as a Result instead
 * of throwing. The event's runtime type name selects the report type. The event's fields and the
 * three caller-supplied identifiers are then copied across. An unknown event type, or any
 * exception raised while copying, gives a failed Result with a message.
 */
using Pelneto.FailureHandling;
using Pelneto.Util;
using System;
using System.Collections.Generic;

namespace Pelneto.Core.Alm
{
    public static class AlmConverter
    {
        public static Result<AlmReportUploadDTO> EventDto2AlmReport<T>(T eventDTO, string stationId, string machineGuid, string deployTechnologyName)
            where T : AlmRepository.Storage.BaseEventDTO
        {
            try
            {
                // The runtime type is used, not T, so the lookup matches on the concrete class
                // name. A subclass of a mapped DTO with a different name is rejected.
                string eventType = eventDTO.GetType().Name;
                // ProblemEventDTO maps to the bitwise OR of two members. The ReportType string
                // built from it therefore depends on how the enum formats that combined value.
                var mapConvert = new Dictionary<string, AlmReportEnum>()
                {
                    { nameof(AlmRepository.Storage.FatalEventDTO), AlmReportEnum.Fatal },
                    { nameof(AlmRepository.Storage.ProblemEventDTO), AlmReportEnum.Problem | AlmReportEnum.ProblemExtend },
                    { nameof(AlmRepository.Storage.ExceptionEventDTO), AlmReportEnum.Exception },
                };

                if (!mapConvert.TryGetValue(eventType, out AlmReportEnum type))
                    return Result.Fail<AlmReportUploadDTO>($"EventDto2AlmReport nepoznat tip {eventType}");

                var dto = new AlmReportUploadDTO();
                dto.ReportId = eventDTO.Id;
                dto.ReportType = type.ToString();
                dto.Categories = eventDTO.Categories;
                dto.Context = eventDTO.Context;
                dto.Content = eventDTO.Content;
                dto.Description = eventDTO.Description;
                dto.PacketName = eventDTO.PacketName;
                dto.PacketVersion = eventDTO.PacketVersion;
                dto.SmartCard = eventDTO.Card;
                // DateTime.MinValue, the default for an unset DateTime, gives an empty string. Any
                // later value is formatted with a pattern running from year down to seconds.
                dto.FirstEventTs = eventDTO.FirstEventTs > DateTime.MinValue ? DateTimeHelper.IsoDateTime(eventDTO.FirstEventTs, "yyyyMMddHHmmss") : string.Empty;
                dto.LastEventTs = eventDTO.LastEventTs > DateTime.MinValue ? DateTimeHelper.IsoDateTime(eventDTO.LastEventTs, "yyyyMMddHHmmss") : string.Empty;
                dto.FailCount = eventDTO.FailCount;
                dto.StationId = stationId;
                dto.MachineGuid = machineGuid;
                dto.DeployTechnology = deployTechnologyName;
                return Result.Ok(dto);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, prefixed with the method name. The exception
                // type and stack trace are lost.
                return Result.Fail<AlmReportUploadDTO>($"EventDto2AlmReport {ex.Message}");
            }
        }
    }
}
