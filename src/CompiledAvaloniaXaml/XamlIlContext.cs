using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;

// Global namespace on purpose: Avalonia's XAML compiler emits its own CompiledAvaloniaXaml.XamlIlContext
// into this assembly, so this one must not take that full name.

/// <summary>
/// Holds the load context of the compiled theme code in AnimationStyles.
/// </summary>
public static class XamlIlContext
{
    /// <summary>
    /// The service provider the theme code hands to DeferredTransformationFactoryV2: it answers for the
    /// parent stack, the root object and the URI itself, for INameScope with AvaloniaNameScope, and for
    /// anything else through the parent provider.
    /// </summary>
    public class Context<TTarget> : IServiceProvider, IAvaloniaXamlIlParentStackProvider, IRootObjectProvider, IUriContext
    {
        private readonly IServiceProvider? _parentProvider;
        private readonly List<object> _parents = new();

        public Context(IServiceProvider? parent, object[] staticProviders, string baseUri)
        {
            _parentProvider = parent;
            BaseUri = new Uri(baseUri);
        }

        public TTarget? RootObject { get; set; }

        public object? IntermediateRoot { get; set; }

        public NameScope AvaloniaNameScope { get; } = new();

        public Uri BaseUri { get; set; }

        /// <summary>
        /// The pushed parents, newest first.
        /// </summary>
        public IEnumerable<object> Parents => Enumerable.Reverse(_parents);

        object IRootObjectProvider.RootObject => RootObject!;

        object IRootObjectProvider.IntermediateRootObject => IntermediateRoot!;

        public void PushParent(object parent) => _parents.Add(parent);

        public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

        public object? GetService(Type serviceType)
        {
            if (serviceType == typeof(IAvaloniaXamlIlParentStackProvider) || serviceType == typeof(IRootObjectProvider) || serviceType == typeof(IUriContext))
            {
                return this;
            }
            if (serviceType == typeof(INameScope))
            {
                return AvaloniaNameScope;
            }
            return _parentProvider?.GetService(serviceType);
        }
    }
}
