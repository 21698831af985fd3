// Plain stand-in for RFEM 5's loads and results (Dlubal.RFEM5 COM interface), which can't be had
// here. There is no FE solver: a caller supplies load case results with SetMemberInternalForces,
// and a load combination's results are the sum of its factored load case results, as RFEM gives
// for a geometrically linear static analysis.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Dlubal.RFEM5
{
    public interface ILoads
    {
        void PrepareModification();
        void FinishModification();
        ILoadCase SetLoadCase(LoadCase loadCase);
        ILoadCombination SetLoadCombination(LoadCombination loadCombination);
        LoadCase[] GetLoadCases();
        LoadCombination[] GetLoadCombinations();
        ResultCombination[] GetResultCombinations();
    }

    public interface ILoadCase
    {
        void PrepareModification();
        void FinishModification();
        void SetMemberLoad(MemberLoad memberLoad);
    }

    public interface ILoadCombination
    {
        void SetLoadings(CombinationLoading[] loadings);
        void SetAnalysisParameters(AnalysisParameters analysisParameters);
    }

    public interface ICalculation
    {
        IResults GetResultsInFeNodes(LoadingType loadingType, int loadingNo);
    }

    public interface IResults
    {
        MemberForces[] GetMemberInternalForces(int no, ItemAt itemAt, bool includeAllPoints);
    }

    public class LoadCaseClass : ILoadCase
    {
        private bool _modifying;
        public LoadCase Data { get; internal set; }
        public List<MemberLoad> MemberLoads { get; } = new List<MemberLoad>();

        public void PrepareModification() => _modifying = true;
        public void FinishModification() => _modifying = false;

        public void SetMemberLoad(MemberLoad memberLoad)
        {
            if (!_modifying)
                throw new COMException("PrepareModification was not called.", unchecked((int)0x80004005));
            MemberLoads.RemoveAll(l => l.No == memberLoad.No);
            MemberLoads.Add(memberLoad);
        }
    }

    public class LoadCombinationClass : ILoadCombination
    {
        public LoadCombination Data { get; internal set; }
        public CombinationLoading[] Loadings { get; private set; } = new CombinationLoading[0];
        public AnalysisParameters AnalysisParameters { get; private set; }

        public void SetLoadings(CombinationLoading[] loadings) => Loadings = loadings;
        public void SetAnalysisParameters(AnalysisParameters analysisParameters) => AnalysisParameters = analysisParameters;
    }

    public class Loads : ILoads
    {
        private bool _modifying;
        public SortedDictionary<int, LoadCaseClass> LoadCases { get; } = new SortedDictionary<int, LoadCaseClass>();
        public SortedDictionary<int, LoadCombinationClass> LoadCombinations { get; } = new SortedDictionary<int, LoadCombinationClass>();
        public SortedDictionary<int, ResultCombination> ResultCombinations { get; } = new SortedDictionary<int, ResultCombination>();

        public void PrepareModification() => _modifying = true;
        public void FinishModification() => _modifying = false;

        private void CheckModifying()
        {
            if (!_modifying)
                throw new COMException("PrepareModification was not called.", unchecked((int)0x80004005));
        }

        public ILoadCase SetLoadCase(LoadCase loadCase)
        {
            CheckModifying();
            if (!LoadCases.TryGetValue(loadCase.Loading.No, out var item))
                LoadCases[loadCase.Loading.No] = item = new LoadCaseClass();
            item.Data = loadCase;
            return item;
        }

        public ILoadCombination SetLoadCombination(LoadCombination loadCombination)
        {
            CheckModifying();
            if (!LoadCombinations.TryGetValue(loadCombination.Loading.No, out var item))
                LoadCombinations[loadCombination.Loading.No] = item = new LoadCombinationClass();
            item.Data = loadCombination;
            return item;
        }

        public LoadCase[] GetLoadCases() => LoadCases.Values.Select(c => c.Data).ToArray();
        public LoadCombination[] GetLoadCombinations() => LoadCombinations.Values.Select(c => c.Data).ToArray();
        public ResultCombination[] GetResultCombinations() => ResultCombinations.Values.ToArray();
    }

    public class Calculation : ICalculation
    {
        private readonly Loads _loads;
        private readonly Dictionary<(LoadingType, int), Dictionary<int, MemberForces[]>> _results = new Dictionary<(LoadingType, int), Dictionary<int, MemberForces[]>>();

        internal Calculation(Loads loads)
        {
            _loads = loads;
        }

        /// <summary>Stand-in entry: the internal forces RFEM would have computed for one member.</summary>
        public void SetMemberInternalForces(LoadingType loadingType, int loadingNo, int memberNo, MemberForces[] forces)
        {
            if (!_results.TryGetValue((loadingType, loadingNo), out var members))
                _results[(loadingType, loadingNo)] = members = new Dictionary<int, MemberForces[]>();
            members[memberNo] = forces;
        }

        public IResults GetResultsInFeNodes(LoadingType loadingType, int loadingNo)
        {
            return new Results(GetMemberForces(loadingType, loadingNo));
        }

        private Dictionary<int, MemberForces[]> GetMemberForces(LoadingType loadingType, int loadingNo)
        {
            if (_results.TryGetValue((loadingType, loadingNo), out var stored))
                return stored;
            if (loadingType != LoadingType.LoadCombinationType || !_loads.LoadCombinations.TryGetValue(loadingNo, out var combination))
                throw new COMException($"No results for loading {loadingType} no. {loadingNo}.", unchecked((int)0x80004005));

            var sum = new Dictionary<int, MemberForces[]>();
            foreach (var loading in combination.Loadings)
            {
                foreach (var member in GetMemberForces(loading.Loading.Type, loading.Loading.No))
                {
                    if (!sum.TryGetValue(member.Key, out var total))
                        sum[member.Key] = total = member.Value.Select(f => new MemberForces { Location = f.Location }).ToArray();
                    for (int i = 0; i < total.Length; i++)
                    {
                        total[i].Forces.X += loading.Factor * member.Value[i].Forces.X;
                        total[i].Forces.Y += loading.Factor * member.Value[i].Forces.Y;
                        total[i].Forces.Z += loading.Factor * member.Value[i].Forces.Z;
                        total[i].Moments.X += loading.Factor * member.Value[i].Moments.X;
                        total[i].Moments.Y += loading.Factor * member.Value[i].Moments.Y;
                        total[i].Moments.Z += loading.Factor * member.Value[i].Moments.Z;
                    }
                }
            }
            return sum;
        }

        private class Results : IResults
        {
            private readonly Dictionary<int, MemberForces[]> _members;

            public Results(Dictionary<int, MemberForces[]> members)
            {
                _members = members;
            }

            public MemberForces[] GetMemberInternalForces(int no, ItemAt itemAt, bool includeAllPoints)
            {
                if (itemAt == ItemAt.AtIndex)
                    no = _members.Keys.OrderBy(k => k).ElementAtOrDefault(no);
                return _members.TryGetValue(no, out var forces) ? forces : new MemberForces[0];
            }
        }
    }
}
