Stand-in for TrackingMT4.mq4 on the update server.
