/*
 * Chooses a DataTemplate for restriction and effect rows by their Target, and uses
 * DefaultDataTemplate for anything else. Each time it picks for such a row, it hooks a one-shot
 * handler to the row's PropertyChanged. When Target changes, that handler unhooks itself and
 * resets the hosting ContentPresenter's selector. WPF then calls SelectTemplate again, which picks
 * the template for the new target and hooks a fresh handler.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Neocron.Pegasus.Data.Enums;
using NeocronSuite.Plugins.ContentEditor.ViewModels.ItemViewModels;
using uneX.Hurricane.Xaml.Controls;

namespace NeocronSuite.Plugins.ContentEditor.Views.Controls
{
    public class PropertyDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate { get; set; }
        public DataTemplate BooleanDataTemplate { get; set; }
        public DataTemplate EnumDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ItemRestrictionViewModel restrictionViewModel)
            {
                void OnTargetChanged(object o, PropertyChangedEventArgs args)
                {
                    if (args.PropertyName == nameof(restrictionViewModel.Target))
                    {
                        // Unhooking first matters because the re-selection below hooks a new
                        // handler; without it, one handler would pile up per selection.
                        restrictionViewModel.PropertyChanged -= OnTargetChanged;
                        // Assumes the container is a ContentPresenter; any other container makes
                        // this cast throw InvalidCastException.
                        var presenter = (ContentPresenter)container;
                        // Assigning the same selector again is no change, so WPF would not
                        // re-select. Clearing it first and then setting this instance forces a new
                        // SelectTemplate call.
                        presenter.ContentTemplateSelector = null;
                        presenter.ContentTemplateSelector = this;
                    }
                }
                ;
                restrictionViewModel.PropertyChanged += OnTargetChanged;
                // Any other target falls out of the switch and continues to the checks below.
                switch (restrictionViewModel.Target)
                {
                    case RequirementTargets.ChassisVariantIdentifierHasRequirement:
                    case RequirementTargets.ChassisIdentifierHasRequirement:
                        return DefaultDataTemplate;
                    case RequirementTargets.ItemByItemTypeHasRequirement:
                    case RequirementTargets.ItemByIdentifierHasRequirement:
                        return EnumDataTemplate;
                    case RequirementTargets.ChassisByCategoryHasRequirement:
                    case RequirementTargets.ItemByAbilityHasRequirement:
                        return BooleanDataTemplate;
                }
            }

            if (item is ItemEffectsViewModel effectsViewModel)
            {
                void OnTargetChanged(object o, PropertyChangedEventArgs args)
                {
                    if (args.PropertyName == nameof(effectsViewModel.Target))
                    {
                        effectsViewModel.PropertyChanged -= OnTargetChanged;
                        var presenter = (ContentPresenter)container;
                        presenter.ContentTemplateSelector = null;
                        presenter.ContentTemplateSelector = this;
                    }
                }
                ;
                effectsViewModel.PropertyChanged += OnTargetChanged;
                // Only flag modifications get the checkbox-style template; every other effect
                // target gets the default.
                switch (effectsViewModel.Target)
                {
                    case ModificationTargets.FlagsModifications:
                        return BooleanDataTemplate;
                    default:
                        return DefaultDataTemplate;
                }
            }

            return DefaultDataTemplate;
        }
    }
}
