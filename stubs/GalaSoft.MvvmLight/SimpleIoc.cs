// Stand-in for GalaSoft.MvvmLight.Ioc.SimpleIoc (MvvmLight, not served by any registry here):
// an IServiceLocator that builds each registered class once, injecting its constructor's parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc : ServiceLocatorImplBase
    {
        private readonly Dictionary<Type, Type> _Classes = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, object> _Instances = new Dictionary<Type, object>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public void Register<TInterface, TClass>() where TClass : class, TInterface
        {
            _Classes[typeof(TInterface)] = typeof(TClass);
        }

        public void Register<TClass>() where TClass : class
        {
            _Classes[typeof(TClass)] = typeof(TClass);
        }

        /// <summary>
        /// Key is ignored here; SimpleIoc keeps one instance per key.
        /// </summary>
        protected override object DoGetInstance(Type serviceType, string key)
        {
            lock (_Instances)
            {
                if (_Instances.TryGetValue(serviceType, out var instance))
                    return instance;

                if (!_Classes.TryGetValue(serviceType, out var classType))
                    throw new InvalidOperationException("Type not registered: " + serviceType.FullName);

                // Picks the widest constructor; SimpleIoc instead requires a PreferredConstructor
                // attribute when there are several.
                var constructor = classType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
                var parameters = constructor.GetParameters().Select(p => DoGetInstance(p.ParameterType, null)).ToArray();
                instance = constructor.Invoke(parameters);
                _Instances[serviceType] = instance;
                return instance;
            }
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return new[] { DoGetInstance(serviceType, null) };
        }
    }
}
