/*
 * Profile part that fills itself from a UserProfileTO, writes back into one, and is disposable.
 */
using System;
using com.torvinex.pangolin.model;

public interface IProfileComponent : IDisposable
{
    void PopulateFromTO( UserProfileTO userProfile );
    void PopulateToTO( UserProfileTO userProfile );
}
