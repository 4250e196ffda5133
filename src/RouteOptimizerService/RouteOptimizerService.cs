namespace LordeVan.Utilities.RouteOptimizerService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RoutingSolutionResponseConfiguration", Namespace="http://schemas.datacontract.org/2004/07/RouteOptimizerService.Domain")]
    public class RoutingSolutionResponseConfiguration : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private stopConfigurationResponse[] routeField;
        
        private VehicleConfigurationResponse vehicleServingRouteField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public stopConfigurationResponse[] route {
            get {
                return this.routeField;
            }
            set {
                if ((object.ReferenceEquals(this.routeField, value) != true)) {
                    this.routeField = value;
                    this.RaisePropertyChanged("route");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public VehicleConfigurationResponse vehicleServingRoute {
            get {
                return this.vehicleServingRouteField;
            }
            set {
                if ((object.ReferenceEquals(this.vehicleServingRouteField, value) != true)) {
                    this.vehicleServingRouteField = value;
                    this.RaisePropertyChanged("vehicleServingRoute");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RouteOptimizerServiceClient : System.ServiceModel.ClientBase<IRouteOptimizerService>, IRouteOptimizerService {
        public RouteOptimizerServiceClient() {
        }
        
        public RouteOptimizerServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RouteOptimizerServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RouteOptimizerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RouteOptimizerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public RoutingSolutionResponse OptimizeRoute(RoutingSolutionRequest request) {
            return base.Channel.OptimizeRoute(request);
        }
        
        public System.Threading.Tasks.Task<RoutingSolutionResponse> OptimizeRouteAsync(RoutingSolutionRequest request) {
            // Mono's WCF client has no Task-based operations (it would hand back a Task that never
            // completes), so the blocking operation runs on a pool thread instead.
            return System.Threading.Tasks.Task.Run(() => base.Channel.OptimizeRoute(request));
        }
        
        public System.DateTime GenerateDateTime(int year, int month, int day, int hour, int minutes, int seconds) {
            return base.Channel.GenerateDateTime(year, month, day, hour, minutes, seconds);
        }
        
        public System.Threading.Tasks.Task<System.DateTime> GenerateDateTimeAsync(int year, int month, int day, int hour, int minutes, int seconds) {
            return base.Channel.GenerateDateTimeAsync(year, month, day, hour, minutes, seconds);
        }
        
        public string GetConfig() {
            return base.Channel.GetConfig();
        }
        
        public System.Threading.Tasks.Task<string> GetConfigAsync() {
            return base.Channel.GetConfigAsync();
        }
    }
}
