/*
 * Maps a CLR type to a parameter display format by asking a resolver obtained from a factory. It
 * falls back to the default format when the type is null, when no resolver is returned, or when
 * getting or using the resolver throws.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat;
using DRAVEVIO.Model.Parameters;
using System;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    public class ParametersReader
    {
        protected ParameterDisplayFormat GetDisplayFormatByType(Type type)
        {
            if (type == null)
                return default(ParameterDisplayFormat);
            try
            {
                // The resolver is fetched again on every call and cast to the by-type interface;
                // if the cast fails, the catch below returns the default format.
                IParameterDisplayFormatByTypeResolver resolver = (IParameterDisplayFormatByTypeResolver)ParameterDisplayValueDataTypeResolverFactory.GetDisplayFormatResolver();
                if (resolver != null && type != null)
                {
                    return resolver.ResolveType(type);
                }
                return default(ParameterDisplayFormat);
            }
            catch
            {
                return default(ParameterDisplayFormat);
            }
        }

        public ParametersReader()
        {
        }
    }
}
