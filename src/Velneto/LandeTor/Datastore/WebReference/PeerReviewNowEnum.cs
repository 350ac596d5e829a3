/*
 * The result of a request to peer review now: success, or the reason it did not happen.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public enum PeerReviewNowEnum
    {
        Success,
        Busy,
        ErrOther,
        StudyBelongsToTheUserLoggedInTheSystem,
        StudyHasLinkedStudies,
        StudyNotValidForPeerReview,
    }
}
