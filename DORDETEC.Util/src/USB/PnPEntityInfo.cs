namespace DORDETEC.Util.USB
{
    /// <summary>
    /// A struct, so assigning or passing it copies every field; changes made to a copy do not reach
    /// the original.
    /// </summary>
    public struct PnPEntityInfo
    {
        //可用性
        public string Availability;
        // caption 相当于 description 
        public string Caption;
        //相当于 problem 
        public uint ConfigManagerErrorCode;
        //描述
        public string Description;
        //设备ID
        public string DeviceID;
        //名称
        public string Name;
        //即钩插式设备库
        public string PNPDeviceID;
        //状态
        public string Status;
        //相当于status
        public ushort StatusInfo;
        //设备制造商Vendor ID (English)
        public string VendorID;
        //产品Product ID
        public string ProductID;
        
        public string HardWareid;
    }
}
