namespace SafetySetting2.Providers
{
    /// <summary>The safety module kinds the provider reports; their names are the type texts it returns.</summary>
    internal enum LogicalSafetyEnum
    {
        NoModule,
        FSO20,
        FSO22
    }
}
