/*
 * Lets a property grid show TcpServerSettings as an expandable node whose collapsed text is the
 * settings' ToString, such as "Port 4445". Apart from that text, every conversion is left to
 * ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;

namespace evdaro.Communication.Tcp
{
	public class TcpServerSettingsConverter : ExpandableObjectConverter
    {
		

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Claims conversion to the settings type itself, yet ConvertTo handles only string and
			// passes every other target to the base converter.
			if(destinationType == typeof(TcpServerSettings))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
            if (destinationType == typeof(string))
            {
                if (value is TcpServerSettings)
                    return ((TcpServerSettings)value).ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Adds nothing to the base converter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return base.ConvertFrom(context, culture, value);
		}

    }
}
