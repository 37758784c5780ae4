/*
 * Holds the baked config root that GameConfigHandler.Instance is created with.
 */
using raksha;
using com.torvinex.pangolin.config;

public static class FastlaneBakedConfigRoot
{
    public static RakshaRoot BakedRoot = new RakshaRoot();
}
