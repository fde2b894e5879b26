using System;
using System.Linq;
using System.Reflection;

namespace VALSANEX.CheckIn.Factories
{
    public static class Extensions
    {
        public static T Build<T>(this object source)
        {
            var target = Activator.CreateInstance<T>();

            var sourceProperties = source.GetType().GetTypeInfo().GetProperties();
            var targetyProperties = target.GetType().GetTypeInfo().GetProperties();

            foreach (var sourceProperty in sourceProperties)
            {
                var targetyProperty = targetyProperties.FirstOrDefault(item => item.Name == sourceProperty.Name);

                if (targetyProperty != null)
                {
                    targetyProperty.SetValue(target, sourceProperty.GetValue(source));
                }
            }

            return target;
        }
    }
}
