using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using WcfService;

[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
[ServiceContract(ConfigurationName = "IGpsControl", CallbackContract = typeof(IGpsControlCallback), SessionMode = SessionMode.Required)]
public interface IGpsControl
{
    [OperationContract(IsOneWay = true, Action = "http://tempuri.org/IGpsControl/Subscribe")]
    void Subscribe(string subscription);

    [OperationContract(IsOneWay = true, Action = "http://tempuri.org/IGpsControl/UnSubscribe")]
    void UnSubscribe(string subscription);

    [OperationContract(Action = "http://tempuri.org/IGpsControl/GetRawData", ReplyAction = "http://tempuri.org/IGpsControl/GetRawDataResponse")]
    string GetRawData();

    [OperationContract(Action = "http://tempuri.org/IGpsControl/GetGpgga", ReplyAction = "http://tempuri.org/IGpsControl/GetGpggaResponse")]
    GPGGAItem GetGpgga();

    [OperationContract(Action = "http://tempuri.org/IGpsControl/GetGprmc", ReplyAction = "http://tempuri.org/IGpsControl/GetGprmcResponse")]
    GPRMCItem GetGprmc();
}

[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface IGpsControlCallback
{
    [OperationContract(IsOneWay = true, Action = "http://tempuri.org/IGpsControl/OnData")]
    void OnData(string msg);

    [OperationContract(IsOneWay = true, Action = "http://tempuri.org/IGpsControl/OnError")]
    void OnError(string msg);

    [OperationContract(IsOneWay = true, Action = "http://tempuri.org/IGpsControl/OnGpgga")]
    void OnGpgga(GPGGAItem data);

    [OperationContract(IsOneWay = true, Action = "http://tempuri.org/IGpsControl/OnGprmc")]
    void OnGprmc(GPRMCItem data);
}

[System.Diagnostics.DebuggerStepThrough]
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
public class GpsControlClient : DuplexClientBase<IGpsControl>, IGpsControl
{
    public GpsControlClient(InstanceContext callbackInstance) : base(callbackInstance)
    {
    }

    public GpsControlClient(InstanceContext callbackInstance, string endpointConfigurationName)
        : base(callbackInstance, endpointConfigurationName)
    {
    }

    public GpsControlClient(InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress)
        : base(callbackInstance, endpointConfigurationName, remoteAddress)
    {
    }

    public GpsControlClient(InstanceContext callbackInstance, string endpointConfigurationName,
        System.ServiceModel.EndpointAddress remoteAddress)
        : base(callbackInstance, endpointConfigurationName, remoteAddress)
    {
    }

    public GpsControlClient(InstanceContext callbackInstance, Binding binding,
        System.ServiceModel.EndpointAddress remoteAddress)
        : base(callbackInstance, binding, remoteAddress)
    {
    }

    public void Subscribe(string subscription)
    {
        Channel.Subscribe(subscription);
    }

    public void UnSubscribe(string subscription)
    {
        Channel.UnSubscribe(subscription);
    }

    public string GetRawData()
    {
        return Channel.GetRawData();
    }

    public GPGGAItem GetGpgga()
    {
        return Channel.GetGpgga();
    }

    public GPRMCItem GetGprmc()
    {
        return Channel.GetGprmc();
    }
}
