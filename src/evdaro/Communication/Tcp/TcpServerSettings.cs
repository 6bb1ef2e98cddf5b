/*
 * Holds the listening port and TCP keep-alive options, shown in a property grid through
 * TcpServerSettingsConverter and localized display names. Only LocalPort raises PropertyChanged;
 * the keep-alive properties change silently.
 */
using System;
using System.ComponentModel;
using evdaro.Communication.Wpf;

namespace evdaro.Communication.Tcp
{
    [Serializable]
    [TypeConverter(typeof (TcpServerSettingsConverter))]
    public class TcpServerSettings : INotifyPropertyChanged
    {
        
        /// <summary>
        /// Default port used until LocalPort is set.
        /// </summary>
        int localPort = 4445;
        [LocalizedDisplayName("LocalPort")]
        public int LocalPort 
        { 
            get{return localPort;} 
            set{localPort = value;OnPropertyChanged("LocalPort");} 
        }

        
        /// <summary>
        /// When true, TcpServerClient.Connect applies both keep-alive intervals to each accepted
        /// socket.
        /// </summary>
        public bool KeepAlive { get; set; } = true;

        [Description("Default 5000")]
        [LocalizedDisplayName("KeepAliveInterval")]
        public ulong KeepAliveInterval {get;set;}

        [Description("Default 2000")]
        [LocalizedDisplayName("KeepAliveFailureInterval")]
        public ulong KeepAliveFailureInterval { get; set; }
        

        /// <summary>
        /// Sets the defaults that the Description attributes advertise.
        /// </summary>
        public TcpServerSettings()
        {
            KeepAliveInterval = 5000;
            KeepAliveFailureInterval = 2000;
        }

        /// <summary>
        /// Also the collapsed text the converter shows, e.g. "Port 4445".
        /// </summary>
        public override string ToString()
        {
            return "Port " + localPort;
        }

        public virtual string ToShortString()
        {
            return localPort.ToString();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
