using System;
using Melmedex.Common.Interop.MappingWrapper;
using Melmedex.SolverManager.Proxies.MappingInterpolator;

namespace Melmedex.SolverManager.WBWrappers
{
    /// <summary>
    /// Exposes a MappingOptions object to COM clients, translating between the interop enums and
    /// the mapper's own enums in both directions.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MappingOptionsWrapper : IAnsMappingOptions
    {   
        /// <summary>
        /// Every property reads and writes straight through to this object, so changes made here
        /// show up in whoever holds the same MappingOptions.
        /// </summary>
        private MappingOptions wrappedoptions;

        /// <summary>
        /// Initializes a new instance of the MappingOptionsWrapper by creating a new instance of a MappingOptions object
        /// </summary>
        public MappingOptionsWrapper()
        {
            wrappedoptions = new MappingOptions();
        }

        /// <summary>
        /// Initializes an instance of the MappingOptionsWrapper by storing a pointer to the MappingOptions passed 
        /// in as a parameter
        /// </summary>
        /// <param name="options">A pointer to a MappingOptions object </param>
        public MappingOptionsWrapper(MappingOptions options)
        {
            // Stores the reference as given; the object is not copied, and a null argument makes
            // every later property access throw.
            wrappedoptions = options;
        }

        /// <summary>
        /// Gets and sets the Geometry Type of the GDI file
        /// </summary>
        public MappingGeometryType Geometry
        {
            // Values other than Surface and Volume come back as ANS_MO_GEO_DEFAULT rather than
            // throwing.
            get
            {
                if (wrappedoptions.Geometry == GeometryType.Surface)
                {
                    return MappingGeometryType.ANS_MO_GEO_SURFACE;
                }
                if (wrappedoptions.Geometry == GeometryType.Volume)
                {
                    return MappingGeometryType.ANS_MO_GEO_VOLUME;
                }
                else
                {
                    // never get here
                    return MappingGeometryType.ANS_MO_GEO_DEFAULT;
                }
            }
            set
            {
                // ANS_MO_GEO_DEFAULT or any other value leaves the current geometry unchanged, so
                // reading back after such a set returns the old value.
                if (value == MappingGeometryType.ANS_MO_GEO_SURFACE)
                {
                    wrappedoptions.Geometry = GeometryType.Surface;
                }
                else if(value == MappingGeometryType.ANS_MO_GEO_VOLUME)
                {
                    wrappedoptions.Geometry = GeometryType.Volume;
                }
            }
        }

        /// <summary>
        /// Gets and sets the interpolation type of the GDI file
        /// </summary>
        public MappingInterpolationType Interpolation
        {
            get
            {
                if (wrappedoptions.Type == InterpolationType.Global)
                {
                    return MappingInterpolationType.ANS_MO_INTERP_GLOBAL;
                }
                if (wrappedoptions.Type == InterpolationType.Local)
                {
                    return MappingInterpolationType.ANS_MO_INTERP_LOCAL;
                }
                else
                {
                    // never get here
                    return MappingInterpolationType.ANS_MO_INTERP_DEFAULT;
                }
            }
            // Only GLOBAL and LOCAL change the interpolation type; any other value is silently
            // ignored.
            set
            {
                if (value == MappingInterpolationType.ANS_MO_INTERP_GLOBAL)
                {
                    wrappedoptions.Type = InterpolationType.Global;
                }
                else if (value == MappingInterpolationType.ANS_MO_INTERP_LOCAL)
                {
                    wrappedoptions.Type = InterpolationType.Local;
                }
            }
        }

        /// <summary>
        /// Gets and sets the interpolation method of the GDI file
        /// </summary>
        public MappingMethod Method
        {
            get
            {
                if (wrappedoptions.Method == MethodType.Complex)
                {
                    return MappingMethod.ANS_MO_METHOD_COMPLEX;
                }
                if (wrappedoptions.Method == MethodType.Wrapped)
                {
                    return MappingMethod.ANS_MO_METHOD_WRAPPED;
                }
                if (wrappedoptions.Method == MethodType.Simple)
                {
                    return MappingMethod.ANS_MO_METHOD_SIMPLE;
                }
                else
                {
                    // never get here
                    return MappingMethod.ANS_MO_METHOD_DEFAULT;
                }
            }
            // Only COMPLEX, WRAPPED and SIMPLE are applied; DEFAULT or anything else leaves Method
            // as it was.
            set
            {
                if (value == MappingMethod.ANS_MO_METHOD_COMPLEX)
                {
                    wrappedoptions.Method = MethodType.Complex;
                }
                else if (value == MappingMethod.ANS_MO_METHOD_WRAPPED)
                {
                    wrappedoptions.Method = MethodType.Wrapped;
                }
                else if(value == MappingMethod.ANS_MO_METHOD_SIMPLE)
                {
                    wrappedoptions.Method = MethodType.Simple;
                }
            }
        }

    }
}
