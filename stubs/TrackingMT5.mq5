Stand-in for TrackingMT5.mq5 on the update server.
