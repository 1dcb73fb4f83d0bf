namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="ErrorCodeDetailCIMAgent" />: the CIM Agent's error codes and their categories.
    /// </summary>
    public static class ErrorCodeDetailCIMAgent
    {
        /// <summary>
        /// Defines the category of the AD server's user authentication errors.
        /// </summary>
        public static readonly ErrorCode ADServerUserAuthDetailCategory = new ErrorCode(0x0002, 0);

        /// <summary>
        /// Defines the category of the errors in accessing the CIMAccessorService.
        /// </summary>
        public static readonly ErrorCode AccesorServiceAccessDetailCategory = new ErrorCode(0x0003, 0);

        public static readonly ErrorCode InternalError = new ErrorCode(0x0001, 0x0001);

        public static readonly ErrorCode ADServerCommunicationError = new ErrorCode(0x0002, 0x0001);

        public static readonly ErrorCode AccessorServiceReturnXMLError = new ErrorCode(0x0003, 0x0001);

        public static readonly ErrorCode AccessorServiceMethodNotFound = new ErrorCode(0x0003, 0x0002);

        public static readonly ErrorCode AccessorServiceWcfUserAuthentificationError = new ErrorCode(0x0003, 0x0003);

        public static readonly ErrorCode AccessorServiceCommunicationError = new ErrorCode(0x0003, 0x0004);

        public static readonly ErrorCode AccessorServiceTimeoutError = new ErrorCode(0x0003, 0x0005);
    }
}
