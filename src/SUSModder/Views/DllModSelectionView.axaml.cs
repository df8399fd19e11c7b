/*
 * Closes the hosting window whenever the bound view model raises CloseRequested, subscribing on
 * data context changes and unsubscribing on detach.
 */
using Avalonia.Controls;
using Avalonia.VisualTree;
using SUSModder.ViewModels;
using System;

namespace SUSModder.Views;

public partial class DllModSelectionView : UserControl
{
    public DllModSelectionView()
    {
        InitializeComponent();
        // DataContext is usually assigned after construction, so subscription waits for it.
        DataContextChanged += OnDataContextChanged;
    }
    
    private void OnDataContextChanged(object? sender, EventArgs e)
    {
        if (DataContext is DllModSelectionViewModel viewModel)
        {
            viewModel.CloseRequested += ViewModel_CloseRequested;
        }
    }
    
    protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
    {
        if (DataContext is DllModSelectionViewModel viewModel)
        {
            viewModel.CloseRequested -= ViewModel_CloseRequested;
        }
        base.OnDetachedFromVisualTree(e);
    }
    
    private void ViewModel_CloseRequested(object? sender, EventArgs e)
    {
        // If no ancestor Window hosts this control, nothing is closed.
        var window = this.FindAncestorOfType<Window>();
        window?.Close();
    }
} 
