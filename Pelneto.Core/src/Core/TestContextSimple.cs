/*
 * A ProgramContextSimple with fixed developer-test defaults for station, machine, name and
 * version, using cytavia as its legion. It creates a logger from empty settings and an ALM report
 * file handler bound to this context.
 */
using Pelneto.Config;
using Pelneto.Core.Alm;

namespace Pelneto.Core {
	public class TestContextSimple : ProgramContextSimple {
		public TestContextSimple( string stationId = "x-developer-test", string machineGuid = "x-developer-test-MachineGuid",
			string internalName = "Pelneto.Core", string appVersion = "25.02.01", string semver = "25.02.01+Branch.main.Sha.422771ef725e61a3c2eb5b046e6b46e3d3e39754",
			Legion thisProgramLegion = Legion.cytavia )
			: base( internalName, appVersion, semver, thisProgramLegion ) {
			StationId = stationId;
			MachineGuid = machineGuid;
			CreateLogger( 0, string.Empty, string.Empty, null, string.Empty );
			AlmReporter = new AlmReportFileHandler( this );
		}
	}
}
