using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FastDeepCloner;
using WeldeFen.MVVM;
using MvvmCross.Commands;
using WeldeFen.App.Models;
using WeldeFen.App.Views;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.Base.Results;
using MessageBox = WeldeFen.MainProgram.Views.MessageBox;

namespace WeldeFen.App.ViewModels;

/// <summary>
/// Represents the base class for the view model of the design start view.
/// </summary>
public abstract class DesignStartViewModelBase : BasicViewModel
{

    /// <summary>
    /// Each command is created lazily on first get and then reused.
    /// </summary>
    protected MvxCommand                      _deleteSelectedCommand;
    protected string                          _newDesignItemName;
    protected MvxCommand                      _createNewDesignItemCommand;
    protected MvxCommand                      _copyItemCommand;
    protected MvxCommand                      _goToSelectedCommand;
    protected DesignItemBaseModel             _selectedDesignItem;
    protected ObservableCollection<DesignItemBaseModel> _designItems = new();
    /// <summary>
    /// Dereferenced without a null check by navigation commands, so a subclass must set it before
    /// they run.
    /// </summary>
    protected DesignMainViewModelBase                   _mainViewModel;

    /// <summary>
    /// Hidden keeps the button's layout space, unlike Collapsed.
    /// </summary>
    private Visibility _showOptimizationButton = Visibility.Hidden;
    /// <summary>
    /// Creates a new design item for sub class. Called by <see cref="CreateNewDesignItemAndChangeView()"/>.
    /// </summary>    
    protected abstract DesignItemBaseModel CreateDefaultItem();

    public DesignStartViewModelBase() { }

    #region Public Properties

    public Visibility ShowOptimizationButton
    {
        get => _showOptimizationButton;
        set => SetProperty(ref _showOptimizationButton, value);
    }

    private string _column2Text;

    public string Column2Text
    {
        get => _column2Text;
        set => SetProperty(ref _column2Text, value);
    }

    protected string _title;

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }
    /// <summary>
    /// Command that calls <see cref="CreateNewDesignItemAndChangeView()"/>
    /// </summary>
    public ICommand CreateNewDesignItemCommand
    {
        get
        {
            _createNewDesignItemCommand ??= new MvxCommand(CreateNewDesignItemAndChangeView);
            return _createNewDesignItemCommand;
        }
    }

    public ICommand CopyItemCommand
    {
        get
        {
            _copyItemCommand ??= new MvxCommand(CopyItem);
            return _copyItemCommand;
        }
    }

    public ObservableCollection<DesignItemBaseModel> DesignItems
    {
        get => _designItems;
        set
        {
            // Raises changing before the swap and changed after it, so listeners see both states.
            RaisePropertyChanging();

            _designItems = value;

            RaisePropertyChanged();

        }
    }

    public string NewDesignItemName
    {
        get => _newDesignItemName;
        set
        {
            _newDesignItemName = value;

            RaisePropertyChanged();
        }
    }

    public DesignItemBaseModel SelectedDesignItem
    {
        get => _selectedDesignItem;
        set
        {
            _selectedDesignItem = value;
            RaisePropertyChanged();
        }
    }

    public ICommand DeleteSelectedCommand
    {
        get
        {
            _deleteSelectedCommand ??= new MvxCommand(DeleteSelected);
            return _deleteSelectedCommand;
        }
    }
    #endregion

    /// <summary>
    /// Removes the item only after the user answers Yes. With no selection, a message is shown
    /// instead.
    /// </summary>
    private void DeleteSelected()
    {
        if (_selectedDesignItem != null)
        {
            var answer = MessageBox.Show("Are you sure you want to delete the selected design item?",
                "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (answer == MessageBoxResult.Yes)
            {
                DesignItems.Remove(_selectedDesignItem);
            }
        }
        else
        {
            MessageBox.Show("No design item selected.", "Selection Error");
        }
    }

    private MvxCommand _changeToOptimizationCommand;
    /// <summary>
    /// Changes the view to the optimization view.
    /// </summary>
    public ICommand ChangeToOptimizationCommand
    {
        get
        {
            _changeToOptimizationCommand ??= new MvxCommand(ChangeToOptimization);
            return _changeToOptimizationCommand;
        }
    }
    /// <summary>
    /// Requires _mainViewModel to be set.
    /// </summary>
    protected void ChangeToOptimization()
    {
        _mainViewModel.ChangeToOptimizeView();
    }

    /// <summary>
    /// The command parameter is the bool passed on as answerRequired.
    /// </summary>
    private MvxCommand<bool> _renameSelectedCommand;
    /// <summary>
    /// Renames the designitem through a question view.
    /// Possible to stop the window from closing if needed.
    /// </summary>
    public ICommand RenameSelectedCommand
    {
        get
        {
            _renameSelectedCommand ??= new MvxCommand<bool>(RenameSelected);
            return _renameSelectedCommand;
        }
    }
    /// <summary>
    /// Renames the designitem through a question view.
    /// Possible to stop the window from closing if needed.
    /// </summary>
    /// <param name="answerRequired">Requirement of an answer from the user on the question.</param>
    protected void RenameSelected(bool answerRequired)
    {            
        var issue = false;
        
        if (SelectedDesignItem != null)
        {
            // Message to be displayed in the question view
            var message = "New name";
            var newNameView = new QuestionView(message, SelectedDesignItem.Name);
            newNameView.ShowDialog();

            // Only Ok sets DialogResult to true. Cancel, Esc or closing the window skips both the
            // rename and the retry.
            if (newNameView.DialogResult == true)
            {
                // If no input is provided in the question box
                if (string.IsNullOrEmpty(newNameView.Answer))
                {
                    MessageBox.Show("Answer cannot be empty. Please enter a answer.", "Error");
                    issue = true;
                }

                #region Set Name

                // Update name
                if (!string.IsNullOrEmpty(newNameView.Answer))
                {
                    SelectedDesignItem.SetName(newNameView.Answer);
                }

                #endregion

                // Rebuilding the collection raises DesignItems changed, so bound lists re-read the
                // renamed item's Name.
                DesignItems = new ObservableCollection<DesignItemBaseModel>(DesignItems);
            }

            // Loop around if there is no answer and the program is set to loop (provides stopping point)
            if (issue && answerRequired)
            {
                // The recursive call opens a fresh QuestionView. Each empty answer adds one call
                // depth until the user gives a name or cancels.
                newNameView.Close();
                RenameSelected(answerRequired);
            }
        }            
    }

    /// <summary>
    /// Command that calls <see cref="DesignMainViewModelBase.ChangeToDesignView"/> with selected item
    /// </summary>
    public ICommand GoToSelectedCommand
    {
        get
        {
            _goToSelectedCommand ??= new MvxCommand(GoToSelected);
            return _goToSelectedCommand;
        }
    }
    /// <summary>
    /// Calls <see cref="DesignMainViewModelBase.ChangeToDesignView"/> with selected item
    /// If no item is selected, an error message is logged
    /// </summary>
    protected void GoToSelected()
    {
        // With no selection, an error is logged and the view stays on the start view.
        if (_selectedDesignItem != null)
        {
            _mainViewModel.ChangeToDesignView(_selectedDesignItem);
        }
        else
        {
            _mainViewModel.Log.Error("No beam selected. Please select a beam to see values");
        }
    }
    /// <summary>
    /// Creates a new design item and adds it to <see cref="DesignItems"/>.
    /// Also checks that names are provided and that the name is not already taken.
    /// </summary>
    protected void CreateNewDesignItemAndChangeView()
    {
        // Only the first item may be left unnamed and becomes "Default". Later items need a name,
        // and the == check is case-sensitive, so "Beam" and "beam" can coexist.
        if (DesignItems.Count == 0 && string.IsNullOrEmpty(NewDesignItemName))
        {
            NewDesignItemName = "Default";
        }
        else if(string.IsNullOrEmpty(NewDesignItemName))
        {
            MessageBox.Show("Name is required. Please enter name", "Error");
            return;
        }

        if (DesignItems.Any(item => item.Name == NewDesignItemName))
        {
            MessageBox.Show("Item with the same name already exists. Please enter a different name", "Error");
            return;
        }

        // NewDesignItemName still holds the chosen name here and is cleared only after the item is
        // added.
        var newItem = CreateDefaultItem();

        DesignItems.Add(newItem);

        NewDesignItemName = "";

    }

    /// <summary>
    /// The copy keeps the source's Name; the duplicate-name check used when creating items is not
    /// applied here. With no selection, nothing happens.
    /// </summary>
    protected virtual void CopyItem()
    {
        if (SelectedDesignItem == null)
        {
            return;
        }

        // The deep clone is a separate object, so edits to the copy do not change the source item.
        var newItem = DeepCloner.Clone(SelectedDesignItem, FieldType.PropertyInfo);

        DesignItems.Add(newItem);

        NewDesignItemName = "";
    }

    /// <summary>
    /// Gives a copied member, its cross section and material Ids of their own and joins them to the
    /// analysis model with a copy of the source member's internal forces.
    /// </summary>
    protected static void JoinCopiedMember(AnalysisModel analysisModel, MemberBase member)
    {
        var analysisObjects = analysisModel.Objects;
        Guid sourceId = member.Id;
        member.Id = Guid.NewGuid();
        member.CrossSection.Id = Guid.NewGuid();
        member.CrossSection.Material.Id = Guid.NewGuid();
        analysisObjects.Materials.Add(new Numbered<IMaterial>(analysisObjects.Materials.GetNextNumber(), member.CrossSection.Material));
        analysisObjects.CrossSections.Add(new Numbered<ICrossSection>(analysisObjects.CrossSections.GetNextNumber(), member.CrossSection));
        analysisObjects.Members.Add(new Numbered<MemberBase>(analysisObjects.Members.GetNextNumber(), member));
        foreach (var caseResults in analysisModel.Results.LoadCombinations.Values)
        {
            if (caseResults.MemberInternalForces.TryGetValue(sourceId, out var forces))
            {
                var copiedForces = new MemberInternalForces(member, forces.LoadGroup);
                copiedForces.AddRange(forces.Select(f => new MemberInternalForce(f.N, f.Vy, f.Vz, f.Mx, f.My, f.Mz, f.Location)));
                caseResults.MemberInternalForces.Add(member.Id, copiedForces);
            }
        }
    }

    /// <summary>
    /// Called by DesignMainViewModelBase.ChangeToStartView each time the start view is shown.
    /// </summary>
    public void UpdateDesignItems()
    {
        // Rebuilding the collection makes bound lists re-read the items, which the design and
        // optimize views may have changed; the selection is kept.
        var selected = SelectedDesignItem;
        DesignItems = new ObservableCollection<DesignItemBaseModel>(DesignItems);
        SelectedDesignItem = selected;
    }
}
