// Plain stand-in for an RFEM 5 model (Dlubal.RFEM5 COM interface), which can't be had here: model
// data, loads and results held in memory, numbered as RFEM numbers them. Writes must sit between
// PrepareModification and FinishModification, as in RFEM.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Dlubal.RFEM5
{
    public interface IModel
    {
        IModelData GetModelData();
        ILoads GetLoads();
        ICalculation GetCalculation();
        void SetGlobalZAxisOrientation(OrientationType orientation, bool adjustModel);
    }

    public interface INode { Node GetData(); }
    public interface ILine { Line GetData(); }
    public interface IMaterial { Material GetData(); }
    public interface ICrossSection { CrossSection GetData(); }
    public interface ISurface { Surface GetData(); }
    public interface IMember
    {
        Member GetData();
        void SetEffectiveLengths(MemberEffectiveLengths effectiveLengths);
    }

    public interface IModelData
    {
        void PrepareModification();
        void FinishModification();
        void SetNode(Node node);
        void SetLine(Line line);
        void SetMaterial(Material material);
        void SetCrossSection(CrossSection crossSection);
        IMember SetMember(Member member);
        void SetSurface(Surface surface);
        void SetNodalSupport(NodalSupport nodalSupport);
        int GetNodeCount();
        int GetLineCount();
        int GetMaterialCount();
        int GetCrossSectionCount();
        int GetMemberCount();
        int GetSurfaceCount();
        INode GetNode(int no, ItemAt itemAt);
        ILine GetLine(int no, ItemAt itemAt);
        IMaterial GetMaterial(int no, ItemAt itemAt);
        ICrossSection GetCrossSection(int no, ItemAt itemAt);
        IMember GetMember(int no, ItemAt itemAt);
        ISurface GetSurface(int no, ItemAt itemAt);
    }

    public class ModelClass : IModel
    {
        private readonly ModelData _modelData = new ModelData();
        private readonly Loads _loads = new Loads();
        private readonly Calculation _calculation;

        internal ModelClass(string name)
        {
            Name = name;
            _calculation = new Calculation(_loads);
        }

        public string Name { get; }
        public OrientationType GlobalZAxisOrientation { get; private set; }

        public IModelData GetModelData() => _modelData;
        public ILoads GetLoads() => _loads;
        public ICalculation GetCalculation() => _calculation;

        public void SetGlobalZAxisOrientation(OrientationType orientation, bool adjustModel)
        {
            GlobalZAxisOrientation = orientation;
        }
    }

    /// <summary>Objects of one kind, ordered by number.</summary>
    internal class Numbered<T> : SortedDictionary<int, T>
    {
        public T Get(int no, ItemAt itemAt)
        {
            if (itemAt == ItemAt.AtIndex && no >= 0 && no < Count)
                return Values.ElementAt(no);
            if (itemAt == ItemAt.AtNo && TryGetValue(no, out T item))
                return item;
            throw new COMException($"Object {(itemAt == ItemAt.AtNo ? "no. " : "at index ")}{no} does not exist.", unchecked((int)0x80004005));
        }
    }

    public class ModelData : IModelData
    {
        private class Item<T> : INode, ILine, IMaterial, ICrossSection, ISurface
        {
            public T Data;
            Node INode.GetData() => (Node)(object)Data;
            Line ILine.GetData() => (Line)(object)Data;
            Material IMaterial.GetData() => (Material)(object)Data;
            CrossSection ICrossSection.GetData() => (CrossSection)(object)Data;
            Surface ISurface.GetData() => (Surface)(object)Data;
        }

        private class MemberItem : IMember
        {
            public Member Data;
            public ModelData Owner;
            public Member GetData() => Data;
            public void SetEffectiveLengths(MemberEffectiveLengths effectiveLengths)
            {
                Owner.CheckModifying();
                Owner._effectiveLengths[Data.No] = effectiveLengths;
            }
        }

        private bool _modifying;
        private readonly Numbered<Item<Node>> _nodes = new Numbered<Item<Node>>();
        private readonly Numbered<Item<Line>> _lines = new Numbered<Item<Line>>();
        private readonly Numbered<Item<Material>> _materials = new Numbered<Item<Material>>();
        private readonly Numbered<Item<CrossSection>> _crossSections = new Numbered<Item<CrossSection>>();
        private readonly Numbered<MemberItem> _members = new Numbered<MemberItem>();
        private readonly Numbered<Item<Surface>> _surfaces = new Numbered<Item<Surface>>();
        private readonly Dictionary<int, MemberEffectiveLengths> _effectiveLengths = new Dictionary<int, MemberEffectiveLengths>();

        public List<NodalSupport> NodalSupports { get; } = new List<NodalSupport>();
        public IReadOnlyDictionary<int, MemberEffectiveLengths> EffectiveLengths => _effectiveLengths;

        internal void CheckModifying()
        {
            if (!_modifying)
                throw new COMException("PrepareModification was not called.", unchecked((int)0x80004005));
        }

        private void Set<T>(Numbered<Item<T>> items, int no, T data)
        {
            CheckModifying();
            items[no] = new Item<T> { Data = data };
        }

        public void PrepareModification() => _modifying = true;
        public void FinishModification() => _modifying = false;

        public void SetNode(Node node) => Set(_nodes, node.No, node);
        public void SetLine(Line line) => Set(_lines, line.No, line);
        public void SetMaterial(Material material) => Set(_materials, material.No, material);
        public void SetCrossSection(CrossSection crossSection) => Set(_crossSections, crossSection.No, crossSection);
        public void SetSurface(Surface surface) => Set(_surfaces, surface.No, surface);

        public IMember SetMember(Member member)
        {
            CheckModifying();
            return _members[member.No] = new MemberItem { Data = member, Owner = this };
        }

        public void SetNodalSupport(NodalSupport nodalSupport)
        {
            CheckModifying();
            NodalSupports.RemoveAll(s => s.No == nodalSupport.No);
            NodalSupports.Add(nodalSupport);
        }

        public int GetNodeCount() => _nodes.Count;
        public int GetLineCount() => _lines.Count;
        public int GetMaterialCount() => _materials.Count;
        public int GetCrossSectionCount() => _crossSections.Count;
        public int GetMemberCount() => _members.Count;
        public int GetSurfaceCount() => _surfaces.Count;

        public INode GetNode(int no, ItemAt itemAt) => _nodes.Get(no, itemAt);
        public ILine GetLine(int no, ItemAt itemAt) => _lines.Get(no, itemAt);
        public IMaterial GetMaterial(int no, ItemAt itemAt) => _materials.Get(no, itemAt);
        public ICrossSection GetCrossSection(int no, ItemAt itemAt) => _crossSections.Get(no, itemAt);
        public IMember GetMember(int no, ItemAt itemAt) => _members.Get(no, itemAt);
        public ISurface GetSurface(int no, ItemAt itemAt) => _surfaces.Get(no, itemAt);
    }
}
