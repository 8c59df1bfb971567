/*
 * Attribute with no properties or arguments, usable only as a marker.
 */
using System;

namespace ApiSDK.Attributes
{
    public class CustomLazyLoad : Attribute
    {
        public CustomLazyLoad()
        {
        }
    }
}
