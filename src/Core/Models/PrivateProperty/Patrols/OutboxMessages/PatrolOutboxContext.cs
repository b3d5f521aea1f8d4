/*
 * Holds only the patrol job ID that an outbox message refers to.
 */
using System;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    public class PatrolOutboxContext
    {
        /* Properties */
        public Int64 PatrolJobID { get; set; }
    } // PatrolOutboxContext
}
