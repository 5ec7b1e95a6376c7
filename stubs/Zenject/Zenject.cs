// Stand-in for Zenject: [Inject], IInitializable, MonoInstaller and a DiContainer with the binding calls
// the installer makes. Every binding is single: one instance per concrete type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container;

        public abstract void InstallBindings();
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public |
                                             BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly Dictionary<Type, List<ConcreteBinder>> bindings = new Dictionary<Type, List<ConcreteBinder>>();
        internal readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        public ConcreteBinder Bind<TContract>()
        {
            return Add(typeof(TContract), new[] { typeof(TContract) });
        }

        public ConcreteBinder BindInterfacesTo<T>()
        {
            return Add(typeof(T), typeof(T).GetInterfaces());
        }

        private ConcreteBinder Add(Type concrete, IEnumerable<Type> contracts)
        {
            var binder = new ConcreteBinder(this, concrete);
            foreach (var contract in contracts)
            {
                if (!bindings.TryGetValue(contract, out var list))
                {
                    bindings[contract] = list = new List<ConcreteBinder>();
                }
                list.Add(binder);
            }
            return binder;
        }

        public T Resolve<T>()
        {
            return (T) Resolve(typeof(T));
        }

        public object Resolve(Type contract)
        {
            if (!bindings.TryGetValue(contract, out var list))
            {
                throw new InvalidOperationException("Unable to resolve " + contract);
            }
            // With several bindings the first wins in this stub, unlike Zenject, which throws when
            // a single resolve finds more than one match.
            return list[0].Get();
        }

        public List<T> ResolveAll<T>()
        {
            return bindings.TryGetValue(typeof(T), out var list) ? list.Select(b => (T) b.Get()).ToList() : new List<T>();
        }

        /// <summary>Fills [Inject] fields and properties, base types first, then calls [Inject] methods.</summary>
        public void Inject(object target)
        {
            var types = new List<Type>();
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                types.Insert(0, type);
            }
            foreach (var type in types)
            {
                foreach (var field in type.GetFields(Members).Where(IsInjected))
                {
                    field.SetValue(target, Resolve(field.FieldType));
                }
                foreach (var property in type.GetProperties(Members).Where(IsInjected))
                {
                    property.SetValue(target, Resolve(property.PropertyType));
                }
            }
            foreach (var method in types.SelectMany(t => t.GetMethods(Members)).Where(IsInjected))
            {
                method.Invoke(target, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
        }

        internal object Instantiate(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            Inject(instance);
            return instance;
        }

        private static bool IsInjected(MemberInfo member)
        {
            return member.IsDefined(typeof(InjectAttribute));
        }
    }

    public class ConcreteBinder
    {
        private readonly DiContainer container;
        private Type concrete;
        private Func<object> create;

        internal ConcreteBinder(DiContainer container, Type concrete)
        {
            this.container = container;
            this.concrete = concrete;
            create = () => container.Instantiate(this.concrete);
        }

        public ConcreteBinder To<TConcrete>()
        {
            concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteBinder FromInstance(object instance)
        {
            concrete = instance.GetType();
            create = () => instance;
            return this;
        }

        /// <summary>The first component of the concrete type in the scene, inactive ones included.</summary>
        public ConcreteBinder FromComponentInHierarchy()
        {
            create = () => UnityEngine.Object.FindObjectsOfType<Component>(true).First(concrete.IsInstanceOfType);
            return this;
        }

        /// <summary>
        /// Does nothing here because every binding already caches one instance per concrete type;
        /// in Zenject a binding without AsSingle makes a new instance per resolve.
        /// </summary>
        public void AsSingle()
        {
        }

        internal object Get()
        {
            if (!container.instances.TryGetValue(concrete, out var instance))
            {
                container.instances[concrete] = instance = create();
            }
            return instance;
        }
    }
}
