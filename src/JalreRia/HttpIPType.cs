namespace JalreRia
{
    /// <summary>
    /// By their labels, values 0 to 2 are internal hosts and 3 to 4 are external.
    /// </summary>
    public enum HttpIPType : int 
    {
        InterDev = 0,	//内网dev
        InterSta = 1,	//内网sta
        InterTest = 2,	//内网test
        ExtSta = 3,		//外网sta
        ExtTest = 4,	//外网test
    }
}
