using System.Collections.Generic;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.SolverManager.ServerLib;
using Melmedex.SolverManager.WBWrappers;
using Xunit;

// The solver manager is one per process, so the tests take it in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WBWrappers.Tests
{
    public class SolutionManagerTests
    {
        private AnsSolutionManager manager = new AnsSolutionManager();

        internal static List<string> Names(object collection)
        {
            IAnsBSTRColl names = (IAnsBSTRColl)collection;
            List<string> result = new List<string>();
            for (uint i = 1; i <= names.Count; ++i)
            {
                result.Add(names[i]);
            }
            return result;
        }

        [Fact]
        public void SolversAreThoseWhoseCapabilitiesSupportTheAnalysis()
        {
            Assert.Equal(new[] { "MBD", "MappingInterpolator" }, Names(manager.get_Solvers(DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType)));
            Assert.Equal(new[] { "MappingInterpolator" }, Names(manager.get_Solvers(DSPhysicsType.DSThermalType, DSSimulationType.DSSteadyStateThermalType)));
            Assert.Empty(Names(manager.get_Solvers(DSPhysicsType.DSAcousticType, DSSimulationType.DSHarmonicAcousticsType)));
        }

        [Fact]
        public void CombinedPhysicsMapsOnlyAsTheExactPair()
        {
            Assert.Equal(SolverPhysics.ElectricThermal, WorkbenchMappings.PhysicsTypeMappings[DSPhysicsType.DSElectricType | DSPhysicsType.DSThermalType]);
            Assert.Equal(SolverPhysics.FluidStructural, WorkbenchMappings.PhysicsTypeMappings[DSPhysicsType.DSFluidType | DSPhysicsType.DSStructuralType]);
            Assert.False(WorkbenchMappings.PhysicsTypeMappings.ContainsKey(DSPhysicsType.DSStructuralType | DSPhysicsType.DSThermalType));
        }

        [Fact]
        public void UnlistedTypesGiveAnEmptyCollection()
        {
            Assert.Empty(Names(manager.get_Solvers(DSPhysicsType.DSStructuralType | DSPhysicsType.DSThermalType, DSSimulationType.DSTransientStructuralType)));
            Assert.Empty(Names(manager.get_Solvers(DSPhysicsType.DSStructuralType, (DSSimulationType)99)));
        }
    }
}
